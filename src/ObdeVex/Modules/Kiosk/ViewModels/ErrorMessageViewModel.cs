/*
 * Popup view model that shows one error message and closes itself either when its OK command runs
 * or when the popup host calls PopupCloseRequested, so both paths end in ClosePopup.
 */
using Obdevex.Common.Popup;
using Prism.Commands;
using System.Windows.Input;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class ErrorMessageViewModel : PopupBindableBase
    {
        private string message;
        private ICommand okCommand;

        /// <summary>
        /// The message is fixed at construction; NotificationsViewModel passes the
        /// firmware-corruption text here.
        /// </summary>
        public ErrorMessageViewModel(string message)
        {
            Message = message;
            OkCommand = new DelegateCommand(() =>
            {
                ClosePopup();
            });
        }

        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        public ICommand OkCommand
        {
            get { return okCommand; }
            set { SetProperty(ref okCommand, value); }
        }

        public override void PopupCloseRequested()
        {
            ClosePopup();
        }
    }
}
