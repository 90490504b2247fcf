using System.Windows.Input;
using Obdevex.Common.Popup;
using Prism.Commands;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// A popup that shows a message until OK is pressed.
    /// </summary>
    public class MessagePopupViewModel : PopupBindableBase
    {
        public MessagePopupViewModel(string message)
        {
            Message = message;
            OkCommand = new DelegateCommand(ClosePopup);
        }

        public string Message { get; }

        public ICommand OkCommand { get; }
    }
}
