/*
 * Holds the updater-notification toggle, with a Save method for the setting.
 */
namespace ObdeVex.Modules.Common.Services
{
    public interface IGeneralSettingsService
    {
        bool ShowUpdaterNotifications { get; set; }

        void Save();
    }
}
