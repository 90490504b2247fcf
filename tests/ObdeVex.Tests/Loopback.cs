using System.Net;
using System.Net.Sockets;

namespace ObdeVex.Tests
{
    internal static class Loopback
    {
        /// <summary>
        /// A port on 127.0.0.1 that nothing listens on: the system's choice for a listener, which is
        /// then closed.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
