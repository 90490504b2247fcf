/*
 * Lets the settings screen edit the reset time as a ResetTimeOption. The option is translated from
 * the service's ResetTime on load and reload, and translated back and persisted on the save event.
 * ResetTimeResolver.Resolve works in both directions, so the two mappings must agree for a save to
 * keep what was loaded. The subscriptions end on the settings closing event.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using ObdeVex.Modules.Common;
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Enums;
    using ObdeVex.Modules.Kiosk.Model;
    using Prism.Events;
    using Prism.Mvvm;
    using Services;
    using ObdeVex.Modules.Kiosk.Services.Abstract;

    public class CustomResetTimeSettingsViewModel : BindableBase
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IAppSettingsService settingsService;

        private ResetTimeOption resetTimeOption;

        public CustomResetTimeSettingsViewModel(IAppSettingsService settingsService, IEventAggregator eventAggregator)
        {
            this.settingsService = settingsService;
            this.eventAggregator = eventAggregator;
            if (eventAggregator != null)
            {
                this.eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
                this.eventAggregator?.GetEvent<SettingsClosingEvent>().Subscribe(this.Dispose);
                this.eventAggregator?.GetEvent<ReloadSettingsRequired>().Subscribe(this.LoadSettings);
            }

            // The same method is the reload handler, so first display and reloads share one load
            // path.
            this.LoadSettings();
        }

        public ResetTimeOption ResetTimeOption
        {
            get { return this.resetTimeOption; }
            set { this.SetProperty(ref this.resetTimeOption, value); }
        }

        /// <summary>
        /// Despite its name, this only unsubscribes. The class does not implement IDisposable; this
        /// method is reached through the closing event.
        /// </summary>
        private void Dispose()
        {
            this.eventAggregator?.GetEvent<ReloadSettingsRequired>().Unsubscribe(this.LoadSettings);
            this.eventAggregator?.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
            this.eventAggregator?.GetEvent<SettingsClosingEvent>().Unsubscribe(this.Dispose);
        }

        private void LoadSettings()
        {
            this.ResetTimeOption = Enums.ResetTimeResolver.Resolve(this.settingsService.ResetTime);
        }

        private void SaveSettings()
        {
            this.settingsService.ResetTime = ResetTimeResolver.Resolve(this.ResetTimeOption);
            this.settingsService.Save();
        }
    }
}
