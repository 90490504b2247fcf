/*
 * Connects to real hardware through TeslaConnector: listed ids come from FindDevices, each
 * successful connection is wrapped in a new TeslaDeviceWrapper, and a null connection gives null.
 * Disposing releases the connector and runs AutoDispose.Cleanup.
 */
using Seldavex.Hardware.TeslaAPI;
using System;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.TeslaHardware
{
    public class TeslaFactory : IDeviceFactory, IDisposable
    {
        private TeslaConnector teslaConnector = new TeslaConnector();
        public IDevice ConnectToDevice(long id)
        {
            TeslaDevice device = teslaConnector.ConnectToDevice(id);
            if (device == null)
            {
                return null;
            }
            // Each call creates a new wrapper, even for an id that was connected before.
            return new TeslaDeviceWrapper(device);
        }

        public long[] GetConnectedDevicesIds()
        {
            return teslaConnector.FindDevices();
        }

        #region IDisposable Support
        private bool disposedValue;

       

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls do nothing, so the connector is disposed and the cleanup
            // runs at most once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    teslaConnector.Dispose();
                    IA.Common.Logic.Tools.AutoDispose.Cleanup();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }

}
