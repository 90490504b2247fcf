// Stand-in for the link to a series-270 audiometer (a device, not here). It answers from the
// memory image it is given: the audiometer's settings packet and its result memory. With no image
// given, no audiometer is connected and every read fails as the link does.

using System;
using System.IO;

namespace Bralera.Hardware.Audiometer
{
    public class ALInterface : IDisposable
    {
        /// <summary>
        /// The settings packet of the connected audiometer (may be null: the audiometer sends none).
        /// </summary>
        public static byte[] DeviceSettings { get; set; }

        /// <summary>
        /// The result memory of the connected audiometer; null when no audiometer is connected.
        /// </summary>
        public static byte[] Memory { get; set; }

        public byte[] ReadDeviceSettingsBinary()
        {
            CheckConnected();
            return DeviceSettings;
        }

        public byte[] ReadAsBinary()
        {
            CheckConnected();
            return Memory;
        }

        public void Dispose()
        {
        }

        private static void CheckConnected()
        {
            if (Memory == null)
            {
                throw new IOException("No audiometer is connected.");
            }
        }
    }
}
