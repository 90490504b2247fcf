// Stand-in for the SELDAVEX in-house hardware library (not served here), written from its callers
// (part 026, SeldavexHardwareTeslaAPI).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using IA.Common.StandardCommunication;

namespace SELDAVEX.Common.CDCCommunication
{
    /// <summary>
    /// The link to a USB CDC (virtual serial port) device with a given USB product id. The devices
    /// are found through Linux sysfs: a device id is the number n of its /dev/ttyACMn port. Where
    /// there is no sysfs no device is found.
    /// </summary>
    public class CdcStandardCommunication : CommunicationBase
    {
        private const string TtyClassPath = "/sys/class/tty";
        private readonly int productId;

        public CdcStandardCommunication(int productId)
        {
            this.productId = productId;
        }

        public override IEnumerable<long> FindDevices()
        {
            if (!Directory.Exists(TtyClassPath))
                yield break;

            foreach (string tty in Directory.GetDirectories(TtyClassPath, "ttyACM*"))
            {
                string usbDevice = Path.Combine(tty, "device", "..");
                if (TryReadHex(Path.Combine(usbDevice, "idProduct"), out int id) && id == productId
                    && long.TryParse(Path.GetFileName(tty).Substring("ttyACM".Length), out long number))
                {
                    yield return number;
                }
            }
        }

        protected override Stream Open(long deviceId)
        {
            string name = "ttyACM" + deviceId.ToString(CultureInfo.InvariantCulture);
            var port = new SerialPort("/dev/" + name, 115200);
            port.Open();

            string productFile = Path.Combine(TtyClassPath, name, "device", "..", "product");
            ProductInformation = new ProductInformation { Product = File.Exists(productFile) ? File.ReadAllText(productFile).Trim() : name };
            return port.BaseStream;
        }

        private static bool TryReadHex(string path, out int value)
        {
            value = 0;
            return File.Exists(path) && int.TryParse(File.ReadAllText(path).Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
        }
    }
}
