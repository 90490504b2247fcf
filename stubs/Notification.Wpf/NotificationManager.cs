// Stand-in for the Notification.Wpf toast library (not served here), written from its callers: Show puts a toast in
// a small window of its own at the bottom right of the screen's work area.
using System;
using System.Windows;
using System.Windows.Threading;

namespace Notification.Wpf
{
    public class NotificationManager
    {
        /// <summary>
        /// Shows a toast on the application's UI thread. The area name is accepted as callers give it; this stand-in
        /// has one area, the corner of the screen. With no expiration time the toast stays 5 s plus 50 ms a word of
        /// the message; TimeSpan.MaxValue keeps it until it is closed. A button is shown when it has both a text and
        /// an action.
        /// </summary>
        public virtual void Show(string title, string message, NotificationType type, string areaName,
            TimeSpan? expirationTime, Action onClick, Action onClose, Action leftButton, string leftButtonText,
            Action rightButton, string rightButtonText, NotificationTextTrimType trim, uint rowsCountWhenTrim,
            bool closeOnClick)
        {
            var dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            dispatcher.BeginInvoke(new Action(() =>
                new ToastWindow(title, message, type, expirationTime, onClick, onClose, leftButton, leftButtonText,
                    rightButton, rightButtonText, closeOnClick).Show()));
        }
    }
}
