/*
 * Edits six printout and PDF options held by the printout settings service, with changes kept
 * local until a save is requested. The constructor subscribes to three aggregator events. A save
 * event writes the six values back to the service and calls Save. A reload event copies them from
 * the service again. A settings-closing event removes all three subscriptions. The constructor
 * then loads the service's current values, so the properties match the service from the moment the
 * object exists.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels
{
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Enums;
    using ObdeVex.Modules.Kiosk.Services.Abstract;
    using Prism.Events;
    using Prism.Mvvm;

    public class OtherPdfSettingsViewModel : BindableBase
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IKioskPrintoutSettingsService settingsService;
        private bool calculatePhl;
        private bool isPassLevelsVisible;
        private bool keepPDFUntilSent;
        private bool modelOneDetailsOnPrintout;
        private ResultsRetentionOption selectedResultsRetentionOption;
        private bool showAverageNoiseLevel;

        public OtherPdfSettingsViewModel(IKioskPrintoutSettingsService settingsService, IEventAggregator eventAggregator)
        {
            this.settingsService = settingsService;
            this.eventAggregator = eventAggregator;

            // With a null aggregator the subscriptions are skipped, so the values are loaded once
            // in the constructor and never written back through a save event.
            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
            eventAggregator?.GetEvent<ReloadSettingsRequired>().Subscribe(this.LoadProperties);
            eventAggregator?.GetEvent<SettingsClosingEvent>().Subscribe(this.Closing);

            // Loading runs after the subscriptions are in place, so the initial values and any
            // later reload come from the same method.
            this.LoadProperties();
        }

        public bool CalculatePhl
        {
            get => this.calculatePhl;
            set => this.SetProperty(ref this.calculatePhl, value);
        }

        public bool IsPassLevelsVisible
        {
            get => this.isPassLevelsVisible;
            set => this.SetProperty(ref this.isPassLevelsVisible, value);
        }

        public bool KeepPDFUntilSent
        {
            get => this.keepPDFUntilSent;
            set => this.SetProperty(ref this.keepPDFUntilSent, value);
        }

        public bool ModelOneDetailsOnPrintout
        {
            get => this.modelOneDetailsOnPrintout;
            set => this.SetProperty(ref this.modelOneDetailsOnPrintout, value);
        }

        public ResultsRetentionOption SelectedResultsRetentionOption
        {
            get => this.selectedResultsRetentionOption;
            set => this.SetProperty(ref this.selectedResultsRetentionOption, value);
        }

        public bool ShowAverageNoiseLevel
        {
            get => this.showAverageNoiseLevel;
            set => this.SetProperty(ref this.showAverageNoiseLevel, value);
        }

        /// <summary>
        /// Removes all three handlers, including this one, so a closed settings view no longer
        /// writes its values on a later save event or reloads on a later reload event.
        /// </summary>
        private void Closing()
        {
            this.eventAggregator.GetEvent<ReloadSettingsRequired>().Unsubscribe(this.LoadProperties);
            this.eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
            this.eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(this.Closing);
        }

        /// <summary>
        /// Overwrites every bound value with the service's value, so any unsaved edits in the view
        /// are discarded on a reload.
        /// </summary>
        private void LoadProperties()
        {
            this.SelectedResultsRetentionOption = this.settingsService.ResultsRetentionOption;
            this.CalculatePhl = this.settingsService.CalculatePhl;
            this.ShowAverageNoiseLevel = this.settingsService.ShowAverageNoiseLevel;
            this.ModelOneDetailsOnPrintout = this.settingsService.ModelOneDetailsOnPrintout;
            this.IsPassLevelsVisible = this.settingsService.IsPassLevelsVisible;
            this.KeepPDFUntilSent = this.settingsService.KeepPdfUntilSent;
        }

        /// <summary>
        /// All six values are assigned first and Save is called once at the end, so the service
        /// persists them together rather than one by one.
        /// </summary>
        private void SaveSettings()
        {
            this.settingsService.ResultsRetentionOption = this.SelectedResultsRetentionOption;
            this.settingsService.IsPassLevelsVisible = this.IsPassLevelsVisible;
            this.settingsService.ShowAverageNoiseLevel = this.ShowAverageNoiseLevel;
            this.settingsService.CalculatePhl = this.CalculatePhl;
            this.settingsService.ModelOneDetailsOnPrintout = this.ModelOneDetailsOnPrintout;
            this.settingsService.KeepPdfUntilSent = this.KeepPDFUntilSent;
            this.settingsService.Save();
        }
    }
}
