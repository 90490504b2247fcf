/*
 * String keys that name patient form inputs: custom, mail, name, phone and surname. They are
 * static readonly fields rather than constants, so they cannot serve as switch case labels or
 * attribute arguments.
 */
namespace ObdeVex.Kiosk.Model.ApplicationDefinition
{
    public class CustomInputs
    {
        public static readonly string CustomPatientFormInput = "CustomPatientFormInput";
        public static readonly string MailPatientFormInput = "MailPatientFormInput";
        public static readonly string NamePatientFormInput = "NamePatientFormInput";
        public static readonly string PhonePatientFormInput = "PhonePatientFormInput";
        public static readonly string SurnamePatientFormInput = "SurnamePatientFormInput";
    }
}
