using ObdeVex.Modules.Common.Properties;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// The general settings of the module, kept in the module's settings.
    /// </summary>
    public class GeneralSettingsService : IGeneralSettingsService
    {
        private readonly Settings settings;

        public GeneralSettingsService()
        {
            settings = Settings.Default;
        }

        public bool ShowUpdaterNotifications
        {
            get => settings.ShowUpdaterNotifications;
            set => settings.ShowUpdaterNotifications = value;
        }

        public void Save()
        {
            settings.Save();
        }
    }
}
