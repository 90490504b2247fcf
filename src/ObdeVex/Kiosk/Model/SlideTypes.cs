/*
 * Constant slide type names, including separate Pass and Refer entries; being const strings, they
 * can label switch cases.
 */
namespace ObdeVex.Kiosk.Model
{
    public class SlideTypes
    {
        public const string Audiogram = "Audiogram";
        public const string EndScreen = "EndScreen";
        public const string Pass = "Pass";
        public const string PatientForm = "PatientForm";
        public const string Picture = "Picture";
        public const string Refer = "Refer";
        public const string Questionnaire = "Questionnaire";
        public const string StartScreen = "StartScreen";
        public const string Test = "Test";
        public const string Text = "Text";
    }
}
