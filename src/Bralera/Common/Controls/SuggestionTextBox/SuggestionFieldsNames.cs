/*
 * String keys that name patient-detail fields, with each constant's value equal to its own name.
 */
namespace Bralera.Common.Controls.SuggestionTextBox
{
    public static class SuggestionFieldsNames
    {
        public const string PatientDetailsDepartment = "PatientDetailsDepartment";
        public const string PatientDetailsCompanyName = "PatientDetailsCompanyName";
        public const string PatientDetailsJobTitle = "PatientDetailsJobTitle";
    }
}
