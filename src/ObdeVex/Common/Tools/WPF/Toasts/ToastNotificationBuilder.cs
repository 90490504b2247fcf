using System;
using Notification.Wpf;

namespace ObdeVex.Common.Tools.WPF.Toasts
{
    /// <summary>
    /// Wrapper class around the Nitification.Wpf.NotificationContentBuilder.
    /// A complete rewrite or a fluent NotificationContentBuilder, so we can create tricky notifications that require
    /// functionality that in not baked into the Nitification.Wpf framework.
    /// </summary>
    public class ToastNotificationBuilder
    {
        /// <summary>
        /// Every setter changes this single instance and returns the builder for chaining.
        /// </summary>
        private ToastNotification toastNotification;

        /// <summary>
        /// The only way to obtain a builder, since the constructor is private.
        /// </summary>
        public static ToastNotificationBuilder Init()
        {
            return new ToastNotificationBuilder(new ToastNotification());
        }
        
        /// <summary>
        /// Returns the instance the builder keeps editing, so setters called after Build still
        /// change it.
        /// </summary>
        public ToastNotification Build()
        {
            return this.toastNotification;
        }

        /// <summary>
        /// Builds a toast from a new builder that <paramref name="configure"/> sets up.
        /// </summary>
        public static ToastNotification Build(Func<ToastNotificationBuilder, ToastNotificationBuilder> configure)
        {
            return configure(Init()).Build();
        }

        /// <summary>
        /// The area name where we want the message to be shown in. Default is MainWindowNotificationArea
        /// </summary>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetAreaName(string areaName)
        {
            toastNotification.AreaName = areaName;
            return this;
        }

        /// <summary>
        /// Close the message on click. (default)
        /// </summary>
        /// <param name="closeOnClick"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetCloseOnClick(bool closeOnClick)
        {
            toastNotification.CloseOnClick = closeOnClick;
            return this;
        }

        /// <summary>
        /// Time interval how long the message will be visible. Short medium or long
        /// </summary>
        /// <param name="expiration"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetExpirationTime(NotificationExpiration expiration)
        {
            // A value outside the enum matches no case and leaves ExpirationTime unchanged.
            switch (expiration)
            {
                case NotificationExpiration.Short:
                    toastNotification.ExpirationTime = TimeSpan.FromSeconds(3);
                    break;
                case NotificationExpiration.Medium:
                    toastNotification.ExpirationTime = TimeSpan.FromSeconds(6);
                    break;
                case NotificationExpiration.Long:
                    toastNotification.ExpirationTime = TimeSpan.FromSeconds(9);
                    break;
                case NotificationExpiration.Indefinite:
                    // Indefinite is represented by TimeSpan.MaxValue, not by null.
                    toastNotification.ExpirationTime = TimeSpan.MaxValue;
                    break;
            }

            return this;
        }
        
        /// <summary>
        /// Time interval how long the message will be visible in secounds
        /// </summary>
        /// <param name="expirationInSec"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetExpirationTime(int expirationInSec)
        {
            // Zero and negative values are accepted. For example, 0 gives TimeSpan.Zero, and the
            // value is passed on as is.
            toastNotification.ExpirationTime = TimeSpan.FromSeconds(expirationInSec);
            return this;
        }

        /// <summary>
        /// Left button of the message.
        /// If the left button is set as well, it will not be visible on the toast notification.
        /// </summary>
        /// <param name="leftButtonText"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetLeftButtonText(string leftButtonText)
        {
            toastNotification.LeftButtonText = leftButtonText;
            // Setting the text also installs a no-op handler that replaces any handler set
            // earlier. Set the click handler after the text.
            toastNotification.OnLeftButtonClick = () => { };
            return this;
        }

        /// <summary>
        /// Left click of the toast notification
        /// </summary>
        /// <param name="onLeftButtonClick"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetLeftClick(Action onLeftButtonClick)
        {
            // SetLeftClick and SetOnLeftClick assign the same property, so whichever runs last
            // wins.
            toastNotification.OnLeftButtonClick = onLeftButtonClick;
            return this;
        }
        
        /// <summary>
        /// Sets the message of the toast notification
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetMessage(string message)
        {
            toastNotification.Message = message;
            return this;
        }
        
        /// <summary>
        /// The type of the toast notification message. Information, Success, Warning, Error
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetNotificationType(NotificationType type)
        {
            toastNotification.Type = type;
            return this;
        }

        /// <summary>
        /// On click of the Notification (not the buttons)
        /// </summary>
        /// <param name="onClick"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetOnClick(Action onClick)
        {
            toastNotification.OnClick = onClick;
            return this;
        }
        
        /// <summary>
        /// On notification close. Either times out, or we click the X to close
        /// </summary>
        /// <param name="onClose"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetOnClose(Action onClose)
        {
            toastNotification.OnClose = onClose;
            return this;
        }
        
        /// <summary>
        /// On click of the left button
        /// </summary>
        /// <param name="onLeftButtonClick"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetOnLeftClick(Action onLeftButtonClick)
        {
            toastNotification.OnLeftButtonClick = onLeftButtonClick;
            return this;
        }
        
        /// <summary>
        /// On click of the right button
        /// </summary>
        /// <param name="onRightButtonClick"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetOnRightClick(Action onRightButtonClick)
        {
            toastNotification.OnRightButtonClick = onRightButtonClick;
            return this;
        }

        /// <summary>
        /// Right button of the message.
        /// If the left button is set as well, name of both will be shown on the toast notification.
        /// </summary>
        /// <param name="rightButtonText"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetRightButtonText(string rightButtonText)
        {
            toastNotification.RightButtonText = rightButtonText;
            // Same rule as the left button: this replaces an earlier handler, so call
            // SetOnRightClick afterwards.
            toastNotification.OnRightButtonClick = () => { };
            return this;
        }
        
        /// <summary>
        /// If we choose to trim by number of rows, we can set the number of rows up to
        /// </summary>
        /// <param name="rowsCountWhenTrim"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetRowsCountWhenTrim(uint rowsCountWhenTrim)
        {
            // uint rules out negative counts. Zero is stored as given.
            toastNotification.RowsCountWhenTrim = rowsCountWhenTrim;
            return this;
        }

        /// <summary>
        /// Title of the Toast notification
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetTitle(string title)
        {
            toastNotification.Title = title;
            return this;
        }

        /// <summary>
        /// Trim the notification by time, characters, words, rows.
        /// </summary>
        /// <param name="trimtype"></param>
        /// <returns></returns>
        public ToastNotificationBuilder SetTrimType(NotificationTextTrimType trimtype)
        {
            toastNotification.Trimtype = trimtype;
            return this;
        }

        /// <summary>
        /// Defaults are applied before any setter runs, so each setter overrides them.
        /// ExpirationTime is left null.
        /// </summary>
        private ToastNotificationBuilder(ToastNotification toastNotification)
        {
            // Init always passes a new instance, so the field is always set.
            if (toastNotification != null)
            {
                this.toastNotification = toastNotification;
                toastNotification.AreaName = "MainWindowNotificationArea";
                toastNotification.Type = NotificationType.Information;
                toastNotification.CloseOnClick = true;
                toastNotification.Trimtype = NotificationTextTrimType.NoTrim;
            }
        }
    }
}
