using System;
using Notification.Wpf;

namespace ObdeVex.Common.Tools.WPF.Toasts
{
    /// <summary>
    /// Expiration time of a notification
    /// </summary>
    public enum NotificationExpiration
    {
        /// <summary>
        /// The builder maps Short, Medium and Long to 3, 6 and 9 seconds. The numeric values are
        /// not durations.
        /// </summary>
        Short = 0,
        Medium = 1,
        Long = 2,
        /// <summary>
        /// The builder maps Indefinite to TimeSpan.MaxValue, not to null.
        /// </summary>
        Indefinite = 3
    }
    
    /// <summary>
    /// Wrapper class around the Nitification.Wpf.NotificationContent.
    /// Thes reason we use this wrapper, is in case we want to add functionality to show multiple notifications that are somehow related, or to
    /// encapsulate tricky features of the underlying framework (Show window after trimming message, show Button on related Window etc)
    /// </summary>
    public class ToastNotification
    {
        /// <summary>
        /// Defaults are applied only by ToastNotificationBuilder. An instance created with new
        /// keeps CloseOnClick false, AreaName null and the other fields at their type defaults.
        /// </summary>
        private bool closeOnClick;
        /// <summary>
        /// Null means no expiration was chosen. The value is passed to NotificationManager.Show
        /// unchanged.
        /// </summary>
        private TimeSpan? expirationTime;
        /// <summary>
        /// Any callback may stay null. When button text is set through the builder, the matching
        /// button callback becomes a no-op action.
        /// </summary>
        private Action onClick, onClose, onLeftButtonClick, onRightButtonClick;
        /// <summary>
        /// Used with the row-count trim type and passed through as is.
        /// </summary>
        private uint rowsCountWhenTrim;
        /// <summary>
        /// Button texts may stay null when no buttons are wanted.
        /// </summary>
        private string title, message, areaName, rightButtonText, leftButtonText;
        private NotificationTextTrimType trimtype;
        private NotificationType type;

        /// <summary>
        /// Name of the notification area of the window where the notification will be shown.
        /// Uses the MainWindowNotificationArea notification area by default.
        /// </summary>
        public string AreaName { get => areaName; set => areaName = value; }

        /// <summary>
        /// Whether to close the message on click. Uses close on click by default.
        /// </summary>
        public bool CloseOnClick { get => closeOnClick; set => closeOnClick = value; }

        /// <summary>
        /// Time period the notification is shown. If null, will use time period + number of words in message * 50 milliseconds
        /// (estimation of reading time)
        /// </summary>
        public TimeSpan? ExpirationTime { get => expirationTime; set => expirationTime = value; }

        /// <summary>
        /// Text of the left button (if any)
        /// </summary>
        public string LeftButtonText { get => leftButtonText; set => leftButtonText = value; }

        /// <summary>
        /// Message of the notification
        /// </summary>
        public string Message { get => message; set => message = value; }
        
        /// <summary>
        /// On click of the message (not a button)
        /// </summary>
        public Action OnClick { get => onClick; set => onClick = value; }

        /// <summary>
        /// When the notification closes. Times out or is manually closed.
        /// </summary>
        public Action OnClose { get => onClose; set => onClose = value; }
        
        /// <summary>
        /// On click of the left button
        /// </summary>
        public Action OnLeftButtonClick { get => onLeftButtonClick; set => onLeftButtonClick = value; }
        
        /// <summary>
        /// On click of the right button
        /// </summary>
        public Action OnRightButtonClick { get => onRightButtonClick; set => onRightButtonClick = value; }

        /// <summary>
        /// Text of the right button (if any)
        /// </summary>
        public string RightButtonText { get => rightButtonText; set => rightButtonText = value; }
        
        /// <summary>
        /// For RowCount trim type
        /// </summary>
        public uint RowsCountWhenTrim { get => rowsCountWhenTrim; set => rowsCountWhenTrim = value; }

        /// <summary>
        /// Title of the notification
        /// </summary>
        public string Title { get => title; set => title = value; }

        /// <summary>
        /// Trim type of the Text.
        /// For characters/words use NotificationTextTrimType 
        /// </summary>
        public NotificationTextTrimType Trimtype { get => trimtype; set => trimtype = value; }

        /// <summary>
        /// Type of the Toast notification (information (default), success, warning, error)
        /// </summary>
        public NotificationType Type { get => type; set => type = value; }
    }
}
