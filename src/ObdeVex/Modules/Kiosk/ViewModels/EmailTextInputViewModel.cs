/*
 * Stores a help message and confirm text for email input and, whenever either one actually
 * changes, passes both current values to SetupHelpText so the help shown reflects the latest pair.
 */
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Kiosk.Tools;
using Prism.Ioc;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class EmailTextInputViewModel:TextInputViewModel
    {
        private string helpMessage;
        private string confirmText;

        public EmailTextInputViewModel(IPopupController popupController, IInactiveUserWatcher inactiveUserWatcher)
            :base(popupController, inactiveUserWatcher)
        { }

        public string HelpMessage
        {
            get => helpMessage;
            set
            {
                // SetProperty returns false for an unchanged value, which skips the rebuild; if
                // ConfirmText has never been set, its null value is passed.
                if (SetProperty(ref helpMessage, value))
                {
                    SetupHelpText(value, ConfirmText);
                }
            }
        }
        public string ConfirmText
        {
            get => confirmText;
            set
            {
                // This mirrors the HelpMessage setter, pairing the new value with the current
                // HelpMessage.
                if (SetProperty(ref confirmText, value))
                {
                    SetupHelpText(HelpMessage, value);
                }
            }
        }
    }
}
