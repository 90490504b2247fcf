/*
 * Derives a number-input view model from TextInputViewModel without adding or overriding any
 * behavior.
 */
using System.Windows.Controls;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Kiosk.Tools;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    internal class NumberInputViewModel : TextInputViewModel
    {
        /// <summary>
        /// Passes both dependencies straight to the base constructor.
        /// </summary>
        public NumberInputViewModel(IPopupController popupController, IInactiveUserWatcher inactiveUserWatcher) :
            base(popupController, inactiveUserWatcher)
        {
        }
    }
}
