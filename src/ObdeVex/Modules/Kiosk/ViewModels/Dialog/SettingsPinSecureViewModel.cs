namespace ObdeVex.Modules.Kiosk.ViewModels.Dialog
{
    using ObdeVex.Common.Tools;
    using ObdeVex.Kiosk.Model.PropertiesNames;
    using ObdeVex.Modules.Common.Popup.Abstract;
    using ObdeVex.Modules.Common.Tools;
    using ObdeVex.Modules.Common.ViewModels;
    using Obdevex.Common.Popup;
    using Prism.Commands;
    using System.Windows.Input;

    /// <summary>
    /// PIN popup in front of the settings: the typed PIN is compared with the settings PIN of the
    /// configuration file (section Pin, key SettingsPIN, written by PinUpdateService); a match opens
    /// the settings dialog in its place, a mismatch clears the PIN and says so.
    /// </summary>
    public class SettingsPinSecureViewModel : PopupBindableBase
    {
        private readonly ICustomConfigurationManager customConfigurationManager;
        private readonly IPopupController popupController;
        private bool isPinWrong;
        private string pin;

        public SettingsPinSecureViewModel(ICustomConfigurationManager customConfigurationManager, IPopupController popupController)
        {
            this.customConfigurationManager = customConfigurationManager;
            this.popupController = popupController;
            this.OkCommand = new DelegateCommand(this.CheckPin);
            this.CancelCommand = new DelegateCommand(this.ClosePopup);
        }

        public ICommand CancelCommand { get; }

        public bool IsPinWrong
        {
            get { return this.isPinWrong; }
            set { this.SetProperty(ref this.isPinWrong, value); }
        }

        public ICommand OkCommand { get; }

        public string Pin
        {
            get { return this.pin; }
            set { this.SetProperty(ref this.pin, value); }
        }

        public override void PopupCloseRequested()
        {
            this.ClosePopup();
        }

        private void CheckPin()
        {
            string settingsPin = this.customConfigurationManager.GetSetting(CustomConfigurationSections.Pin, PresetSettingsNames.SettingsPIN.ToString());
            if (!string.IsNullOrEmpty(this.Pin) && this.Pin == settingsPin)
            {
                this.IsPinWrong = false;
                this.popupController.Pop<SettingsDialogViewModel>();
            }
            else
            {
                this.IsPinWrong = true;
                this.Pin = string.Empty;
            }
        }
    }
}
