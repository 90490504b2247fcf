/*
 * Keeps the two PIN switches of the settings view in step with the settings service. The values
 * are read from the service at construction and whenever ReloadSettingsRequired is published. They
 * are written back, followed by one Save, when SettingsSaveEvent is published. All three
 * subscriptions are removed together when SettingsClosingEvent arrives, so a closed instance no
 * longer loads or saves. With a null aggregator the subscriptions are skipped.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Services.Abstract;
    using Prism.Events;
    using Prism.Mvvm;

    /// <summary>
    /// The PIN switches of the settings: a PIN before the settings open, and the PIN on the owner's
    /// PDF report. Loaded from the app settings at construction and on reload, written and saved
    /// on the settings save event.
    /// </summary>
    public class PinInSettingsViewModel : BindableBase
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IAppSettingsService settingsService;
        private bool pinInPdf;
        private bool pinInSettings;

        public PinInSettingsViewModel(IAppSettingsService settingsService, IEventAggregator eventAggregator)
        {
            this.settingsService = settingsService;
            this.eventAggregator = eventAggregator;

            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
            eventAggregator?.GetEvent<ReloadSettingsRequired>().Subscribe(this.LoadSettings);
            eventAggregator?.GetEvent<SettingsClosingEvent>().Subscribe(this.Closing);

            // Runs after subscribing, so the switches start from the stored values instead of
            // false.
            this.LoadSettings();
        }

        public bool PinInPdf
        {
            get => this.pinInPdf;
            set => this.SetProperty(ref this.pinInPdf, value);
        }

        public bool PinInSettings
        {
            get => this.pinInSettings;
            set => this.SetProperty(ref this.pinInSettings, value);
        }

        private void Closing()
        {
            // Closing removes its own subscription as well, so a later closing event is not
            // handled by this instance.
            this.eventAggregator.GetEvent<ReloadSettingsRequired>().Unsubscribe(this.LoadSettings);
            this.eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
            this.eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(this.Closing);
        }

        private void LoadSettings()
        {
            // SetProperty raises PropertyChanged only when the stored value differs from the
            // current one.
            this.PinInSettings = this.settingsService.PinInSettings;
            this.PinInPdf = this.settingsService.PinInPDF;
        }

        private void SaveSettings()
        {
            // Both values are assigned before the single Save, so one save persists the pair.
            this.settingsService.PinInSettings = this.PinInSettings;
            this.settingsService.PinInPDF = this.PinInPdf;
            this.settingsService.Save();
        }
    }
}
