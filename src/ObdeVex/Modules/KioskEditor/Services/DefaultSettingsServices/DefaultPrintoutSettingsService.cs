/*
 * Holds printout settings in memory only. Each value starts at its default (false or null,
 * including the logo bytes), and Save does nothing.
 */
using ObdeVex.Modules.Common.Services;

namespace ObdeVex.Modules.KioskEditor.Services.DefaultSettingsServices
{
    public class DefaultPrintoutSettingsService : IPrintoutSettingsService
    {
        public bool AddComment { get; set; }

        public byte[] CustomLogoAsByteArray { get; set; }

        public string PrintoutAdditionalText { get; set; }

        public string PrintoutHeaderText { get; set; }

        public bool CalibrationDateVisibility { get; set; }

        public bool IsPassLevelsVisible { get; set; }

        public void Save() { }
    }
}
