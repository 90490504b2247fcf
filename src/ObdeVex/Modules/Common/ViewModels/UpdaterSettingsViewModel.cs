/*
 * Backs the updater part of the settings: it shows the installed and available versions, a
 * coloured status message, and one button that either checks for updates or installs one already
 * known. All of this is read from ApplicationUpdaterService.UpdateArgs in RefreshAvailableVersion.
 * That method runs once in the constructor and again each time the service raises UpdateChecked.
 * The notifications toggle is loaded from IGeneralSettingsService when the view model is built. It
 * is written back only when a SettingsSaveEvent is published.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Services;

namespace ObdeVex.Modules.Common.ViewModels
{
    public class UpdaterSettingsViewModel : BindableBase
    {
        /// <summary>
        /// Both brushes are parsed once from named colours and shared by every instance.
        /// </summary>
        private static readonly Brush forestGreenBrush = new BrushConverter().ConvertFromString("ForestGreen") as Brush;
                 
        private static readonly Brush redBrush = new BrushConverter().ConvertFromString("Red") as Brush;
        
        private readonly ApplicationUpdaterService applicationUpdaterService;
                
        private readonly IEventAggregator eventAggregator;
              
        private readonly IGeneralSettingsService settings;
                
        private string availableVersion;
                              
        private string currentVersion;
                
        private bool isCheckingInProgress;
                
        private bool showUpdaterNotifications;
                
        private string updateButtonText;
                                        
        private Brush updateStatusColor;
                
        private string updateStatusMessage = string.Empty;
                
        private bool updateStatusMessageVisibility;

        public UpdaterSettingsViewModel(
                ApplicationUpdaterService applicationUpdaterService,
                IGeneralSettingsService settings,
                IEventAggregator eventAggregator)
        {
            this.applicationUpdaterService = applicationUpdaterService;
            this.settings = settings;
            this.eventAggregator = eventAggregator;
            // A null applicationUpdaterService throws here, while a null eventAggregator just
            // skips the two subscriptions.
            applicationUpdaterService.UpdateChecked += this.RefreshAvailableVersion;
            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
            eventAggregator?.GetEvent<SettingsCancelEvent>().Subscribe(this.CancelSettings);
            this.UpdateCommand = new DelegateCommand(this.UpdateMethod);
            // Fills every version and status property from whatever UpdateArgs holds now, so the
            // view shows a state even before any check has run.
            this.RefreshAvailableVersion(this, EventArgs.Empty);
            this.SetFromSettings();
        }

        public string AvailableVersion
        {
            get => this.availableVersion;
            private set => this.SetProperty(ref this.availableVersion, value);
        }

        public string CurrentVersion
        {
            get => this.currentVersion;
            private set => this.SetProperty(ref this.currentVersion, value);
        }

        public bool IsCheckingInProgress
        {
            get => this.isCheckingInProgress;
            private set => this.SetProperty(ref this.isCheckingInProgress, value);
        }

        public bool ShowUpdaterNotifications
        {
            get => this.showUpdaterNotifications;
            set => this.SetProperty(ref this.showUpdaterNotifications, value);
        }

        public string UpdateButtonText
        {
            get => this.updateButtonText;
            private set => this.SetProperty(ref this.updateButtonText, value);
        }

        public ICommand UpdateCommand { get; set; }

        public Brush UpdateStatusColor
        {
            get => this.updateStatusColor;
            private set => this.SetProperty(ref this.updateStatusColor, value);
        }

        public string UpdateStatusMessage
        {
            get => this.updateStatusMessage;
            private set => this.SetProperty(ref this.updateStatusMessage, value);
        }

        public bool UpdateStatusMessageVisibility
        {
            get => this.updateStatusMessageVisibility;
            private set => this.SetProperty(ref this.updateStatusMessageVisibility, value);
        }

        private void CancelSettings() => this.UpdateStatusMessageVisibility = false;

        private string GetAvailableVersion()
        {
            // When UpdateArgs carries no version, the installed version is returned, so both
            // version fields read the same.
            if (this.applicationUpdaterService.UpdateArgs.CurrentVersion != null)
            {
                return this.applicationUpdaterService.UpdateArgs.CurrentVersion;
            }

            return this.GetCurrentVersion();
        }

        private string GetCurrentVersion() => this.applicationUpdaterService.GetInstalledVersion();

        /// <summary>
        /// Besides returning the text, this sets UpdateStatusColor: green for no update and no
        /// error, red for any error. When an update is available, it hides the message, returns an
        /// empty string and leaves the colour unchanged.
        /// </summary>
        private string GetStatusMessage()
        {
            if (!this.applicationUpdaterService.UpdateArgs.IsUpdateAvailable &&
                this.applicationUpdaterService.UpdateArgs.Error == null)
            {
                this.UpdateStatusColor = forestGreenBrush;
                return I18nResources.Properties.Resources.NewestVersionAlreadyInstalled;
            }

            if (this.applicationUpdaterService.UpdateArgs.Error != null)
            {
                this.UpdateStatusColor = redBrush;

                // Only a WebException shows its own message; any other error maps to the generic
                // check-failed text.
                return this.applicationUpdaterService.UpdateArgs.Error is System.Net.WebException
                    ? this.applicationUpdaterService.UpdateArgs.Error.Message
                    : I18nResources.Properties.Resources.Updater_Update_Check_Failed;
            }

            this.UpdateStatusMessageVisibility = false;
            return string.Empty;
        }

        private string GetUpdateButtonText()
        {
            return !this.applicationUpdaterService.UpdateArgs.IsUpdateAvailable
                ? I18nResources.Properties.Resources.Updater_Check_For_Update
                : I18nResources.Properties.Resources.Updater_Install_Available_Update;
        }

        private void RefreshAvailableVersion(object sender, EventArgs e)
        {
            this.CurrentVersion = this.GetCurrentVersion();
            this.AvailableVersion = this.GetAvailableVersion();
            this.UpdateButtonText = this.GetUpdateButtonText();
            this.UpdateStatusMessage = this.GetStatusMessage();
            // Clears the busy flag that UpdateMethod set before starting a check.
            this.IsCheckingInProgress = false;
        }

        private void SaveSettings()
        {
            // Save, like cancel, hides the status message; the notification toggle is the only
            // value persisted.
            this.UpdateStatusMessageVisibility = false;
            this.settings.ShowUpdaterNotifications = this.ShowUpdaterNotifications;
            this.settings.Save();
        }

        private void SetFromSettings() => this.ShowUpdaterNotifications = this.settings.ShowUpdaterNotifications;

        private void UpdateMethod()
        {
            this.IsCheckingInProgress = true;
            this.UpdateStatusMessageVisibility = true;
            // If an update is already known, the button installs it. Otherwise it starts a new
            // check and leaves IsCheckingInProgress set until UpdateChecked brings
            // RefreshAvailableVersion.
            if (this.applicationUpdaterService.UpdateArgs.IsUpdateAvailable)
            {
                this.applicationUpdaterService.TryDownloadUpdateAndCloseApp();
                // The flag is cleared as soon as the call returns, without waiting for
                // UpdateChecked.
                this.IsCheckingInProgress = false;
            }
            else
            {
                this.applicationUpdaterService.StartCheckForUpdate(false);
            }
                
        }
    }
}
