using System;

namespace ObdeVex.Common.Services
{
    /// <summary>
    /// Carries a message to the module views that show a notification banner: a show request with
    /// the message, and a hide request.
    /// </summary>
    public class NotificationService
    {
        public event EventHandler ShowNotificationRequest;

        public event EventHandler HideNotificationRequest;

        /// <summary>
        /// The message of the last show request.
        /// </summary>
        public string CurrentMessage { get; private set; }

        public void ShowNotification(string message)
        {
            CurrentMessage = message;
            ShowNotificationRequest?.Invoke(this, EventArgs.Empty);
        }

        public void HideNotification()
        {
            HideNotificationRequest?.Invoke(this, EventArgs.Empty);
        }
    }
}
