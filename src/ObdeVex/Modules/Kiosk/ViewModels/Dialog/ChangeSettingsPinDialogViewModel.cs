namespace ObdeVex.Modules.Kiosk.ViewModels.Dialog
{
    using ObdeVex.Common.Tools;
    using ObdeVex.I18nResources.Properties;
    using ObdeVex.Kiosk.Model;
    using ObdeVex.Kiosk.Model.PropertiesNames;
    using ObdeVex.Kiosk.Model.Services;
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Common.Tools;
    using ObdeVex.Modules.Kiosk.Services;
    using ObdeVex.Modules.Kiosk.Services.Abstract;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System.Windows.Input;

    /// <summary>
    /// The change-PIN dialog of the settings: while PIN changing is secured the current PIN must be
    /// given; the new PIN, typed twice, becomes the settings PIN of the current definition and of
    /// the configuration file. Closing publishes CloseMaterialDesignDialog.
    /// </summary>
    public class ChangeSettingsPinDialogViewModel : BindableBase
    {
        private readonly IAppDescryptorService appDescryptorService;
        private readonly ICustomConfigurationManager customConfigurationManager;
        private readonly IEventAggregator eventAggregator;
        private readonly PinUpdateService pinUpdateService;
        private string confirmPin;
        private string currentPin;
        private string message;
        private string newPin;

        public ChangeSettingsPinDialogViewModel(IAppSettingsService appSettingsService, IAppDescryptorService appDescryptorService, ICustomConfigurationManager customConfigurationManager, PinUpdateService pinUpdateService, IEventAggregator eventAggregator)
        {
            this.appDescryptorService = appDescryptorService;
            this.customConfigurationManager = customConfigurationManager;
            this.pinUpdateService = pinUpdateService;
            this.eventAggregator = eventAggregator;
            this.IsCurrentPinRequired = appSettingsService.IsPinSettingsChangingSecured;
            this.ChangePinCommand = new DelegateCommand(this.ChangePin);
            this.CancelCommand = new DelegateCommand(this.Close);
        }

        public ICommand CancelCommand { get; }

        public ICommand ChangePinCommand { get; }

        public string ConfirmPin
        {
            get { return this.confirmPin; }
            set { this.SetProperty(ref this.confirmPin, value); }
        }

        public string CurrentPin
        {
            get { return this.currentPin; }
            set { this.SetProperty(ref this.currentPin, value); }
        }

        public bool IsCurrentPinRequired { get; }

        public string Message
        {
            get { return this.message; }
            set { this.SetProperty(ref this.message, value); }
        }

        public string NewPin
        {
            get { return this.newPin; }
            set { this.SetProperty(ref this.newPin, value); }
        }

        /// <summary>
        /// A wrong current PIN, an empty new PIN or two different new PINs leave the PIN as it was
        /// and say why.
        /// </summary>
        private void ChangePin()
        {
            string settingsPin = this.customConfigurationManager.GetSetting(CustomConfigurationSections.Pin, PresetSettingsNames.SettingsPIN.ToString());
            if (this.IsCurrentPinRequired && this.CurrentPin != settingsPin)
            {
                this.Message = Resources.InvalidPin;
                return;
            }

            if (string.IsNullOrEmpty(this.NewPin) || this.NewPin != this.ConfirmPin)
            {
                this.Message = Resources.Both_PINs_must_match;
                return;
            }

            // The definition's PIN is the one PinUpdateService copies into the configuration file.
            this.appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.SetPropertyValue(PresetSettingsNames.SettingsPIN, this.NewPin);
            this.pinUpdateService.PinUpdate();
            this.Message = Resources.BEEP_PIN_changed_successfully;
            this.Close();
        }

        private void Close()
        {
            this.CurrentPin = this.NewPin = this.ConfirmPin = string.Empty;
            this.eventAggregator.GetEvent<CloseMaterialDesignDialog>().Publish();
        }
    }
}
