/*
 * Names the configuration sections and the setting keys inside them that the configuration service
 * reads and writes.
 */
namespace CorityAPI.Integration.Module.Configuration
{
    public static class CorityConfigurationSectionsStrings
    {
        /// <summary>
        /// These are mutable static fields, not constants, so reassigning one changes the key for
        /// every later read and write.
        /// </summary>
        public static string AccessTokenFieldName = "AccessToken";
        public static string APITokenFieldName = "APIToken";
        public static string DataSection = "DataSection";

        public static string DateFormat = "DateFormat";
        public static string ExpiredDateTimeFieldName = "ExpiredDateTime";
        public static string LicenseSection = "LicenseSection";
        public static string RememberLastUsedExaminer = "RememberLastUsedExaminer";
        /// <summary>
        /// The stored key is this literal text, and existing files are matched against it.
        /// </summary>
        public static string SelectedExaminerIDFieldName = "SelectedExaminerIDFieldName";
        public static string ShowLicenseReminderField = "ShowLicenseReminderField";

        public static string TokenSection = "TokenSection";
        public static string URLApiFieldName = "URLApi";
        public static string URLSection = "URLSection";
    }
}
