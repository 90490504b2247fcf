/*
 * Shows device-level notifications for the kiosk: whether a test device is connected and whether
 * its firmware is corrupted. It follows the service's current device in the same way as
 * NoDeviceFoundViewModel. Each time that device is found connected, HandleIsConnected checks the
 * firmware, pops an error message when the firmware is corrupted and runs the calibration reminder
 * check. A disconnection clears both flags.
 */
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Kiosk.Services;
using Bralera.Common.Logging;
using Prism.Mvvm;
using System;
using System.Windows;
using TeslaIntegration.Connection;
using TeslaIntegration.Interfaces;
using ObdeVex.Modules.Kiosk.Tools;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    internal class NotificationsViewModel : BindableBase
    {
        private readonly TestDeviceService deviceService;
        private CorruptedFirmwareChecker corruptedFirmwareChecker;
        private IDevice device;
        private bool isDeviceDisconnected = true;
        private bool isFirmwareCorrupted;
        private ILogger logger;
        private IPopupController popupController;
        private CalibrationReminderDateChecker calibrationReminderDateChecker;

        public NotificationsViewModel(TestDeviceService deviceService,
            CorruptedFirmwareChecker corruptedFirmwareChecker,
            IPopupController popupController,
            ILogger logger,
            CalibrationReminderDateChecker calibrationReminderDateChecker)
        {
            this.deviceService = deviceService;
            this.corruptedFirmwareChecker = corruptedFirmwareChecker;
            this.popupController = popupController;
            this.logger = logger;
            this.calibrationReminderDateChecker = calibrationReminderDateChecker;

            // WireUpDevice and the change handler both log and read the service, so without a
            // logger or service nothing is wired and both flags keep their initial values.
            if (logger != null && deviceService != null)
            {
                WireUpDevice();
                deviceService.DeviceConnected += DeviceService_DeviceConnected;
            }
        }

        public bool IsDeviceDisconnected
        {
            get { return isDeviceDisconnected; }
            set { SetProperty(ref isDeviceDisconnected, value); }
        }

        public bool IsFirmwareCorrupted
        {
            get { return isFirmwareCorrupted; }
            set { SetProperty(ref isFirmwareCorrupted, value); }
        }

        private void Device_IsConnectedChanged()
        {
            // Logged on every change, whether the device connected or not.
            logger.Log(Bralera.Common.Logging.LogType.Debug, "Device connection changed");
            if (device != null && device.IsConnected)
            {
                HandleIsConnected();
            }
            else
            {
                IsDeviceDisconnected = true;
                // The firmware flag is cleared on disconnect as well, so it only ever describes a
                // connected device.
                IsFirmwareCorrupted = false;
            }
        }

        private void DeviceService_DeviceConnected(object sender, EventArgs e)
        {
            WireUpDevice();
        }

        private void HandleIsConnected()
        {
            IsDeviceDisconnected = false;

            // The firmware is checked on every transition to connected, not once per device.
            if (corruptedFirmwareChecker.IsFirmwareCorrupted(device))
            {
                // Dispatcher.Invoke runs the popup and the flag update on the application's UI
                // dispatcher and waits for them, so the reminder check below starts only after Pop
                // has returned.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    popupController.Pop(new ViewModels.ErrorMessageViewModel(WellKnownErrorMessages.DeviceFirmwareCorrupted));

                    IsFirmwareCorrupted = true;
                });
            }
            else
            {
                IsFirmwareCorrupted = false;
            }

            // Might be useful to do this on its own thread, but I don't think it's necessary right now because 
            // we're going to have to read the readings, meaning that the device will be idle for a second anyway
            calibrationReminderDateChecker.CheckCalibrationReminderDate();
        }

        private void WireUpDevice()
        {
            // Logged at each wire-up, both at construction and on every DeviceConnected event.
            logger.Log(Bralera.Common.Logging.LogType.Debug, "NotificationsViewModel -> WireUp device");

            // Detaching the old handler first means repeated DeviceConnected events leave only one
            // subscription, on the newest device.
            if (device != null)
            {
                device.IsConnectedChanged -= Device_IsConnectedChanged;
            }

            device = deviceService.GetDevice();
            if (device != null)
            {
                device.IsConnectedChanged += Device_IsConnectedChanged;
                // A device that is already connected when fetched is handled at once instead of
                // waiting for a change event.
                if (device.IsConnected)
                {
                    HandleIsConnected();
                }
            }
        }
    }
}
