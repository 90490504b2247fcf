namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// Lightweight interface on a configuration manager for printoutings properties
    /// </summary>
    public interface IPrintoutSettingsService
    {
        bool AddComment { get; set; }

        bool CalibrationDateVisibility { get; set; }

        /// <summary>
        /// Logo image bytes for the printout.
        /// </summary>
        byte[] CustomLogoAsByteArray { get; set; }

        string PrintoutAdditionalText { get; set; }

        string PrintoutHeaderText { get; set; }

        /// <summary>
        /// Property changes are kept only after Save is called.
        /// </summary>
        void Save();
    }
}
