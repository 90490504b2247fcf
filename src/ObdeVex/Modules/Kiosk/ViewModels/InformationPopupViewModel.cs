/*
 * Backs a one-button information popup. The creator sets Text and ConfirmText, and OkCommand
 * closes the popup by way of PopupCloseRequested, which passes the request to the base ClosePopup.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels
{
    using Obdevex.Common.Popup;
    using Prism.Commands;
    using System.Windows.Input;

    public class InformationPopupViewModel : PopupBindableBase
    {
        private ICommand okCommand;
        private string text;
        private string confirmText;

        public InformationPopupViewModel()
        {
            // OK goes through the overridable PopupCloseRequested rather than calling ClosePopup
            // directly, so any change to that override also changes what the OK button does.
            this.OkCommand = new DelegateCommand(() =>
            {
                this.PopupCloseRequested();
            });
        }

        public ICommand OkCommand
        {
            get
            {
                return this.okCommand;
            }
            set
            {
                this.SetProperty(ref this.okCommand, value);
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.SetProperty(ref this.text, value);
            }
        }

        public string ConfirmText
        {
            get
            {
                return this.confirmText;
            }
            set
            {
                this.SetProperty(ref this.confirmText, value);
            }
        }

        public override void PopupCloseRequested()
        {
            this.ClosePopup();
        }
    }
}
