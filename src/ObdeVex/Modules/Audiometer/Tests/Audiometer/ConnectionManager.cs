/*
 * Hands out device connections and disposes them together: one USB connection, made on first use
 * and then reused, and a fresh Wi-Fi connection for each lookup by serial number, each kept in a
 * list.
 */
using System;
using System.Collections.Generic;
using Bralera.Hardware.Audiometer;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// Manages connections.
    /// </summary>
    public class ConnectionManager : IDisposable
    {
        List<IDisposable> connections = new List<IDisposable>();


        private IDeviceComm _usbConnection;

        public IDeviceComm USB {
            get {
                // Created on first access and reused until Dispose clears the field; the next
                // access after that makes a new one.
                if ( _usbConnection == null) {
                    _usbConnection = new Bralera.Hardware.Audiometer.USBComm();
                }
                return _usbConnection;

            }
        }


        /// <summary>
        /// Disposes of the connections.
        /// </summary>
        public void Dispose()
        {
            // Disconnect all connections
            _usbConnection?.Dispose();
            
            foreach (var connection in connections)
            {
                connection.Dispose();
            }
            connections = new List<IDisposable>();
            _usbConnection = null;
        }

        public IDeviceComm GetWifi(string sn)
        {

            // Returns null when no device with that serial is found. Otherwise each call connects
            // anew, so repeated calls pile up connections until Dispose.
            var br = BririRio.BririRio.Instance.GetConnectionBySerialNumber(sn);
            if (br != null)
            {
                // Return new wifi connection
                var wifi = br.BestConnector.Connect();
                connections.Add(wifi);
                return wifi;
            }
            return null;

        }

    }
}
