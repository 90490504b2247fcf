/*
 * Shows that a toast from ToastNotificationBuilder reaches NotificationManager.Show through
 * NotificationManagerWrapper with the builder's defaults and the values set on it. A subclass
 * records the arguments of each Show call in place of opening a window.
 */
using System;
using System.Collections.Generic;
using Notification.Wpf;
using ObdeVex.Common.Tools.WPF.Toasts;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part005ToastTests
    {
        /// <summary>Keeps the arguments of each Show call instead of opening a window.</summary>
        private class RecordingNotificationManager : NotificationManager
        {
            /// <summary>
            /// One entry per call, with the 14 arguments in parameter order.
            /// </summary>
            public readonly List<object[]> Shown = new List<object[]>();

            public override void Show(string title, string message, NotificationType type, string areaName,
                TimeSpan? expirationTime, Action onClick, Action onClose, Action leftButton, string leftButtonText,
                Action rightButton, string rightButtonText, NotificationTextTrimType trim, uint rowsCountWhenTrim,
                bool closeOnClick)
            {
                Shown.Add(new object[] { title, message, type, areaName, expirationTime, onClick, onClose, leftButton,
                    leftButtonText, rightButton, rightButtonText, trim, rowsCountWhenTrim, closeOnClick });
            }
        }

        [Fact]
        public void BuiltToastReachesTheManagerWithTheBuilderDefaultsAndItsSettings()
        {
            var manager = new RecordingNotificationManager();
            var wrapper = new NotificationManagerWrapper(manager);
            // Distinct delegate instances, so the assertion can check that the same instances were
            // passed through.
            Action onClose = () => { };
            Action onRight = () => { };

            var toast = ToastNotificationBuilder.Init()
                .SetTitle("Device")
                .SetMessage("Disconnected")
                .SetNotificationType(NotificationType.Warning)
                .SetExpirationTime(NotificationExpiration.Medium)
                .SetOnClose(onClose)
                .SetRightButtonText("Retry")
                .SetOnRightClick(onRight)
                .Build();
            wrapper.Show(toast);
            // A null toast never reaches the manager, which leaves exactly one recorded call.
            wrapper.Show(null);

            var args = Assert.Single(manager.Shown);
            // Unset values come out as the builder's defaults: the "MainWindowNotificationArea"
            // area, no click or left-button actions, no trimming, 0 rows and close-on-click.
            // Medium expiration becomes 6 seconds.
            Assert.Equal(new object[] { "Device", "Disconnected", NotificationType.Warning, "MainWindowNotificationArea",
                TimeSpan.FromSeconds(6), null, onClose, null, null, onRight, "Retry", NotificationTextTrimType.NoTrim,
                0u, true }, args);
        }
    }
}
