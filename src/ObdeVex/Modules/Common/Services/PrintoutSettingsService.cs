/*
 * Exposes the module's user-scoped settings through IPrintoutSettingsService by passing every read
 * and write straight to the injected Settings object, without a copy or cache of its own. Writes
 * change only the in-memory settings until Save persists them, so callers set values and then call
 * Save. The two vendor addresses are read-only here.
 */
using ObdeVex.Modules.Common.Properties;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// The printout settings and the vendor's addresses, kept in the module's settings.
    /// </summary>
    public class PrintoutSettingsService : IPrintoutSettingsService
    {
        private readonly Settings settings;

        public PrintoutSettingsService(Settings settings)
        {
            this.settings = settings;
        }

        public bool AddComment
        {
            get => settings.AddComment;
            set => settings.AddComment = value;
        }

        public string BraleraHomePageAddress => settings.BraleraHomePageAddress;

        public string BraleraMailAddress => settings.BraleraMailAddress;

        public bool CalibrationDateVisibility
        {
            get => settings.CalibrationDateVisibility;
            set => settings.CalibrationDateVisibility = value;
        }

        public byte[] CustomLogoAsByteArray
        {
            get => settings.CustomLogoAsByteArray;
            set => settings.CustomLogoAsByteArray = value;
        }

        public string PrintoutAdditionalText
        {
            get => settings.PrintoutAdditionalText;
            set => settings.PrintoutAdditionalText = value;
        }

        public string PrintoutHeaderText
        {
            get => settings.PrintoutHeaderText;
            set => settings.PrintoutHeaderText = value;
        }

        /// <summary>
        /// Persists every pending change of the injected Settings object, including changes made
        /// through any other holder of that same instance.
        /// </summary>
        public void Save()
        {
            settings.Save();
        }
    }
}
