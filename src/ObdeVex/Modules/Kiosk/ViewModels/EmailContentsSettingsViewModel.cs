/*
 * Keeps the kiosk's e-mail title, body and custom-contents flag in bindable properties. They are
 * copied from the printout settings service at construction and again on every
 * ReloadSettingsRequired event. A SettingsSaveEvent writes the three values back to the service
 * and calls its Save, so edits stay local until that event arrives. SettingsClosingEvent removes
 * all three subscriptions, after which this instance no longer reacts to reloads or saves.
 */
using Prism.Mvvm;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using Prism.Events;
using System;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class EmailContentsSettingsViewModel : BindableBase
    {
        private IEventAggregator eventAggregator;
        private IKioskPrintoutSettingsService settingsService;

        public EmailContentsSettingsViewModel(IKioskPrintoutSettingsService settingsService, IEventAggregator eventAggregator)
        {
            this.settingsService = settingsService;
            this.eventAggregator = eventAggregator;

            // The null-conditional lets the instance be built without an aggregator; it then loads
            // once below and never reloads or saves.
            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(SaveSettings);
            eventAggregator?.GetEvent<ReloadSettingsRequired>().Subscribe(LoadProperties);
            eventAggregator?.GetEvent<SettingsClosingEvent>().Subscribe(Closing);

            // Runs after the subscriptions, so the view starts with the service's stored values
            // rather than nulls.
            LoadProperties();
        }

        private string emailBody;
        public string EmailBody
        {
            get { return emailBody; }
            set { SetProperty(ref emailBody, value); }
        }

        private string emailTitle;
        public string EmailTitle
        {
            get { return emailTitle; }
            set { SetProperty(ref emailTitle, value); }
        }

        private bool useCutomContents;
        public bool UseCutomContents
        {
            get { return useCutomContents; }
            set { SetProperty(ref useCutomContents, value); }
        }

        private void Closing()
        {
            eventAggregator.GetEvent<ReloadSettingsRequired>().Unsubscribe(LoadProperties);
            eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(SaveSettings);
            eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(Closing);
        }

        private void LoadProperties()
        {
            EmailTitle = settingsService.EmailTitle;
            EmailBody = settingsService.EmailBody;
            UseCutomContents = settingsService.UseCutomEmailContents;
        }

        private void SaveSettings()
        {
            // All three values are copied before Save, so the service persists the edited state in
            // one call.
            settingsService.EmailBody = EmailBody;
            settingsService.EmailTitle = EmailTitle;
            settingsService.UseCutomEmailContents = UseCutomContents;

            settingsService.Save();
        }
    }
}
