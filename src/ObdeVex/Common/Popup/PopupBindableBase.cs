/*
 * Popup view models close themselves by raising PopupClosing through ClosePopup; ClosePopupOnEvent
 * does the same synchronously on the UI dispatcher, so it can serve as a handler for events raised
 * on other threads.
 */
using System;
using System.Windows;
using Prism.Mvvm;

namespace Obdevex.Common.Popup
{
    public abstract class PopupBindableBase : BindableBase
    {
        public event EventHandler PopupClosing;

        public void ClosePopupOnEvent(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ClosePopup();
            });
        }

        public void ClosePopup()
        {
            var handler = PopupClosing;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public virtual void PopupCloseRequested()
        {
        }
    }
}
