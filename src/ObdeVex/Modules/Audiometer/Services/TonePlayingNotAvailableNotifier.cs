/*
 * Shows an informational toast saying that sound cannot be played to both ears when the manual
 * device controller is connected and the tone reading's selected ear is Both. The check runs at
 * construction, whenever the device controller becomes available, and whenever the user switches
 * the ear to Both. A button on the toast suppresses further toasts for the life of this instance.
 */
using ObdeVex.Common.AudiometryChart.Model;
using Bralera.Common.Services;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.Domain;
using TeslaIntegration.DeviceController;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Modules.Audiometer.Models;
using System;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class TonePlayingNotAvailableNotifier
    {
        private readonly NotificationManagerWrapper notificationManager;
        private readonly ReadingTypeHolder readingTypeHolder;
        private DeviceController deviceController;
        private DeviceControllerProvider deviceControllerProvider;
        /// <summary>
        /// Set only by the toast's left button and never reset, so suppression lasts until a new
        /// instance is created at restart.
        /// </summary>
        private bool notificationsOff;

        public TonePlayingNotAvailableNotifier(ReadingTypeHolderProvider readingTypeHolderProvider, DeviceControllerProvider deviceControllerProvider, NotificationManagerWrapper notificationManager, UserChangedEarNotifier userChangedEarNotifier)
        {
            if (userChangedEarNotifier != null)
            {
                userChangedEarNotifier.SelectedEarChanged += new Action<Ear>(this.OnEarChangedByUser);
            }
            if (readingTypeHolderProvider != null)
            {
                this.readingTypeHolder = readingTypeHolderProvider.ToneReadingTypeHolder;
            }
            this.notificationManager = notificationManager;
            if (deviceControllerProvider != null)
            {
                this.deviceControllerProvider = deviceControllerProvider;
                deviceControllerProvider.DeviceControllerAvailable += new Action(this.TryConnectDevice);
                // Called directly as well as on the event, so a controller that is already
                // available is picked up and the toast can appear at startup.
                this.TryConnectDevice();
            }
        }

        private void NotifyIfApplicable()
        {
            // All four conditions must hold; a missing or disconnected controller silently skips
            // the toast.
            if (this.deviceController != null && this.deviceController.IsConnected && this.readingTypeHolder.SelectedEar == Ear.Both && !this.notificationsOff)
            {
                ToastNotification notification = ToastNotificationBuilder.Init().SetTitle(Resources.ModelONE).SetMessage(Resources.Cannot_play_sound_to_both_ears).SetLeftButtonText(Resources.Dont_show_until_restart).SetLeftClick(() => this.notificationsOff = true).SetNotificationType(Notification.Wpf.NotificationType.Information).Build();
                this.notificationManager.Show(notification);
            }
        }

        private void OnEarChangedByUser(Ear ear)
        {
            // Switching to a single ear does nothing; only a change to Both can trigger the check.
            if (ear == Ear.Both)
            {
                this.NotifyIfApplicable();
            }
        }

        private void TryConnectDevice()
        {
            this.deviceController = this.deviceControllerProvider.GetDeviceController(DeviceControllersIds.ManualController);
            this.NotifyIfApplicable();
        }
    }
}
