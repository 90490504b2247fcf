/*
 * Tracks whether the kiosk has a connected test device so the no-device screen can show or hide
 * itself. It watches the IsConnectedChanged event of the device the service currently returns, and
 * fetches that device again each time the service reports a new connection.
 */
using Prism.Mvvm;
using System;
using TeslaIntegration.Connection;
using TeslaIntegration.Interfaces;
using System.Windows;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class NoDeviceFoundViewModel : BindableBase
    {
        private readonly TestDeviceService deviceService;
        /// <summary>
        /// Starts true, so the screen assumes no device until one reports itself connected.
        /// </summary>
        private bool isDeviceDisconnected = true;
        private IDevice device;

        public NoDeviceFoundViewModel(TestDeviceService deviceService)
        {
            this.deviceService = deviceService;
            WireUpDevice();
            // Subscribed after the first wire-up, which already covers a device present at
            // construction.
            deviceService.DeviceConnected += DeviceService_DeviceConnected;
        }

        public bool IsDeviceDisconnected
        {
            get { return isDeviceDisconnected; }
            set { SetProperty(ref isDeviceDisconnected, value); }
        }

        /// <summary>
        /// A change with no current device, or with a disconnected one, sets the flag back to true.
        /// </summary>
        private void Device_IsConnectedChanged()
        {
            if (device != null && device.IsConnected)
            {
                IsDeviceDisconnected = false;
            }
            else
            {
                IsDeviceDisconnected = true;
            }
        }

        private void DeviceService_DeviceConnected(object sender, EventArgs e)
        {
            WireUpDevice();
        }

        /// <summary>
        /// The previous device is unsubscribed before the device is fetched again, so only the
        /// most recent device is watched.
        /// </summary>
        private void WireUpDevice()
        {
            if (device != null)
            {
                device.IsConnectedChanged -= Device_IsConnectedChanged;
            }

            device = deviceService.GetDevice();
            if (device != null)
            {
                device.IsConnectedChanged += Device_IsConnectedChanged;
                // A device that is present but not connected leaves the flag as it was; later
                // IsConnectedChanged calls update it.
                if (device.IsConnected)
                {
                    IsDeviceDisconnected = false;
                }
            }
        }
    }
}
