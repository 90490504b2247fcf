/*
 * Tracks whichever device the service currently returns and turns that device's connection changes
 * into one IsDeviceReadyChanged notification. The constructor binds the first device. Each
 * DeviceConnected event binds again, so listeners follow a replaced device without subscribing
 * again.
 */
using System;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.Connection
{
    public class DeviceIsConnectedChangedNotifier
    {
        public Action IsDeviceReadyChanged;

        private readonly TestDeviceService deviceService;

        private IDevice device;

        public DeviceIsConnectedChangedNotifier(TestDeviceService deviceService)
        {
            this.deviceService = deviceService;

            WireUpDevice();

            deviceService.DeviceConnected += DeviceService_DeviceConnected;
        }

        public bool IsDeviceConnected => device != null && device.IsConnected;

        private void Device_IsConnectedChanged()
        {
            IsDeviceReadyChanged?.Invoke();
        }

        private void DeviceService_DeviceConnected(object sender, EventArgs e)
        {
            WireUpDevice();
        }

        private void WireUpDevice()
        {
            // Detaching from the old device first stops a replaced device from still raising the
            // notification. If GetDevice returns null, nothing is attached and IsDeviceConnected
            // reads false.
            if (device != null) device.IsConnectedChanged -= Device_IsConnectedChanged;

            device = deviceService.GetDevice();

            if (device != null)
            {
                device.IsConnectedChanged += Device_IsConnectedChanged;
                IsDeviceReadyChanged?.Invoke();
            }
        }
    }
}
