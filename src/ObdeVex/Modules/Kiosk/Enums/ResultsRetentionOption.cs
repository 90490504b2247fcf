/*
 * Policy for keeping test results, with each option showing a localized label taken from the
 * Resources class.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Modules.Kiosk.Enums
{
    public enum ResultsRetentionOption
    {
        [LocalizedDescription("Result_retention_option_save_all", typeof(Resources))]
        SaveAll,
        [LocalizedDescription("Result_retention_option_save_unsent", typeof(Resources))]
        SaveUnsent,
        [LocalizedDescription("Result_retention_option_dont_save", typeof(Resources))]
        DontSave
    }
}
