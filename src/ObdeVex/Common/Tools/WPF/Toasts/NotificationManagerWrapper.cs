/*
 * Passes every setting of a ToastNotification to Notification.Wpf's NotificationManager.Show in
 * one call, so callers build a toast first and hand it here. A null notification is ignored.
 */
using System;
using Notification.Wpf;

namespace ObdeVex.Common.Tools.WPF.Toasts
{
    /// <summary>
    /// Wrapper class around the Nitification.Wpf.NotificationManager.
    /// A simple wrapper without viewmodel related functionality.
    /// </summary>
    public class NotificationManagerWrapper
    {
        private readonly NotificationManager notificationManager;
        
        public NotificationManagerWrapper(NotificationManager notificationManager) => this.notificationManager = notificationManager;

        public void Show(ToastNotification notification)
        {
            if (notification == null)
                return;
                
            // Arguments are positional, so their order must match Show's parameter list.
            // Properties left unset are passed as their defaults, for example a null
            // ExpirationTime or null button callbacks.
            notificationManager.Show(notification.Title,
                    notification.Message,
                    notification.Type, notification.AreaName,
                    notification.ExpirationTime,
                    notification.OnClick, notification.OnClose,
                    notification.OnLeftButtonClick,
                    notification.LeftButtonText,
                    notification.OnRightButtonClick,
                    notification.RightButtonText,
                    notification.Trimtype,
                    notification.RowsCountWhenTrim,
                    notification.CloseOnClick);
        }
    }
}
