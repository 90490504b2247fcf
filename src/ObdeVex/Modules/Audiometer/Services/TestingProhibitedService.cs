/*
 * Decides whether a test may start: it is allowed when the manual device controller reports a
 * calibration date within the last year, or when settings do not prohibit uncalibrated testing.
 * The result is recomputed when the device controller becomes available and whenever settings are
 * saved. Each recompute raises TestAllowedChanged so listeners can re-query IsTestAllowed.
 */
using TeslaIntegration.Interfaces;
using TeslaIntegration.DeviceController;
using ObdeVex.Common.Tools.WPF.Toasts;
using Prism.Events;
using ObdeVex.Modules.Common.Events;
using ObdeVex.I18nResources.Properties;
using System;
using ObdeVex.Modules.Audiometer.Models;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class TestingProhibitedService
    {
        /// <summary>
        /// Raised after every recompute, even when the value did not change.
        /// </summary>
        public Action TestAllowedChanged;
        private IDevice deviceController;
        private DeviceControllerProvider deviceControllerProvider;
        /// <summary>
        /// Cached at wire-up so a settings save can recompute without querying the device again;
        /// stays false until a device is wired.
        /// </summary>
        private bool isCalibrated;
        private NotificationManagerWrapper notificationManagerWrapper;
        private SettingsService settingsService;
        /// <summary>
        /// Starts false, so tests are refused until either the device is wired or settings are
        /// saved once.
        /// </summary>
        private bool testAllowed;

        public TestingProhibitedService(SettingsService settingsService, DeviceControllerProvider deviceControllerProvider, NotificationManagerWrapper notificationManagerWrapper, IEventAggregator eventAggregator)
        {
            this.settingsService = settingsService;
            this.notificationManagerWrapper = notificationManagerWrapper;
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(new Action(this.ReloadFromSettings));
            }
            if (deviceControllerProvider != null)
            {
                this.deviceControllerProvider = deviceControllerProvider;
                // Wires immediately when a controller already exists and also subscribes for later
                // availability, so WireUpDevice may run more than once; each run overwrites the
                // cached state.
                if (deviceControllerProvider.IsDeviceControllerAvailable)
                {
                    this.WireUpDevice();
                }
                deviceControllerProvider.DeviceControllerAvailable += new Action(this.WireUpDevice);
            }
        }

        public bool IsTestAllowed(bool notifyIfNot = false)
        {
            // The warning toast is shown only on request, so callers that just poll the state stay
            // silent.
            if (notifyIfNot && !this.testAllowed)
            {
                ToastNotification notification = ToastNotificationBuilder.Init().SetTitle(Resources.Calibration_services).SetMessage(Resources.Your_device_is_not_calibrated_Please_contact_Bralera).SetNotificationType(Notification.Wpf.NotificationType.Warning).Build();
                this.notificationManagerWrapper.Show(notification);
            }
            return this.testAllowed;
        }

        private void ReloadFromSettings()
        {
            // Equivalent to isCalibrated || !ProhibitNotCalibrated: an uncalibrated device with
            // the prohibition off yields true, with it on yields false.
            this.testAllowed = this.isCalibrated || !this.isCalibrated && !this.settingsService.ProhibitNotCalibrated;
            Action action = this.TestAllowedChanged;
            if (action != null)
            {
                action();
            }
        }

        private void WireUpDevice()
        {
            this.deviceController = this.deviceControllerProvider.GetDeviceController(DeviceControllersIds.ManualController);
            // Strict comparison: a calibration date exactly one year before today counts as not
            // calibrated, while a date one day later counts as calibrated.
            this.isCalibrated = this.deviceController.GetCalibrationDate() > DateTime.Today.AddYears(-1);
            this.testAllowed = this.isCalibrated || !this.isCalibrated && !this.settingsService.ProhibitNotCalibrated;
            Action action = this.TestAllowedChanged;
            if (action != null)
            {
                action();
            }
        }
    }
}
