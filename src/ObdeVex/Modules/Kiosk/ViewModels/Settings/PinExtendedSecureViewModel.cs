namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using ObdeVex.Modules.Kiosk.Services;
    using Obdevex.Common.Popup;
    using Prism.Commands;
    using System.Windows.Input;

    /// <summary>
    /// PIN check in front of a guarded settings action (restoring the default definition): OK tells
    /// PinInSettingProvider whether the typed PIN equals PinToCheck, Cancel tells it the check
    /// failed; either closes the check.
    /// </summary>
    public class PinExtendedSecureViewModel : PopupBindableBase
    {
        private readonly PinInSettingProvider pinInSettingProvider;
        private string pin;

        public PinExtendedSecureViewModel(PinInSettingProvider pinInSettingProvider)
        {
            this.pinInSettingProvider = pinInSettingProvider;
            this.OkCommand = new DelegateCommand(() => this.Answer(!string.IsNullOrEmpty(this.PinToCheck) && this.Pin == this.PinToCheck));
            this.CancelCommand = new DelegateCommand(() => this.Answer(false));
        }

        public ICommand CancelCommand { get; }

        public ICommand OkCommand { get; }

        public string Pin
        {
            get { return this.pin; }
            set { this.SetProperty(ref this.pin, value); }
        }

        /// <summary>
        /// The PIN the typed one must equal.
        /// </summary>
        public string PinToCheck { get; set; }

        public override void PopupCloseRequested()
        {
            this.ClosePopup();
        }

        private void Answer(bool pinMatches)
        {
            this.Pin = string.Empty;
            this.pinInSettingProvider.PinExtendedSecure = pinMatches;
            this.ClosePopup();
        }
    }
}
