// Stand-in for the IA in-house communication library (not served here), written from its callers
// (part 026, SeldavexHardwareTeslaAPI).

using System;
using System.Collections.Generic;
using System.IO;

namespace IA.Common.StandardCommunication
{
    public class ProductInformation
    {
        public string Product { get; set; }
    }

    /// <summary>
    /// A byte link to one device of a kind. A transport (USB CDC, ...) finds the devices and opens
    /// the stream to one of them; CommunicationHelper speaks the command protocol over it.
    /// </summary>
    public abstract class CommunicationBase
    {
        public Stream Stream { get; private set; }

        public bool IsConnected => Stream != null;

        public ProductInformation ProductInformation { get; protected set; } = new ProductInformation();

        /// <summary>
        /// Asked with the command code each time a reply is late; true waits one more period,
        /// false gives up with a TimeoutException. Unset, a late reply gives up.
        /// </summary>
        public Func<ushort, bool> TimeoutHandler { get; set; }

        /// <summary>
        /// Raised after Disconnect closed the link.
        /// </summary>
        public event Action Disconnected;

        public abstract IEnumerable<long> FindDevices();

        public void Connect(long deviceId)
        {
            if (IsConnected)
                Disconnect();
            try
            {
                Stream = Open(deviceId);
            }
            catch (IOException)
            {
                Stream = null;
            }
            catch (UnauthorizedAccessException)
            {
                Stream = null;
            }
        }

        public void Disconnect()
        {
            Stream stream = Stream;
            if (stream == null)
                return;

            Stream = null;
            stream.Dispose();
            Disconnected?.Invoke();
        }

        /// <summary>
        /// Opens the link to the device with the id that FindDevices gave.
        /// </summary>
        protected abstract Stream Open(long deviceId);

        /// <summary>
        /// Marks the link as gone without raising Disconnected (the device went away).
        /// </summary>
        internal void Lost(Stream stream)
        {
            if (Stream == stream)
                Stream = null;
            stream.Dispose();
        }
    }
}
