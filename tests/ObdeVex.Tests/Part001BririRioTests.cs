/*
 * Checks how the BririRio singleton gathers boxes from three sources (box announcements, service
 * discovery and the cloud enumerate call) and lists one entry per serial number. It then drives
 * the two link types end to end over loopback: the local TCP link and the WebSocket relay link.
 * The first test changes process-wide state (the singleton, the resolver's endpoint and the
 * enumerate URL) and disposes the singleton in finally. The relay test plays the relay's side by
 * hand, including the opening handshake.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BelveLixBoxes;
using Bralera.Hardware.Audiometer;
using BririRio;
using Xunit;
using Zeroconf;

namespace ObdeVex.Tests
{
    public class Part001BririRioTests
    {
        /// <summary>
        /// Polls the singleton's connection list every 50 ms, at most 100 times (about five
        /// seconds), because an announced box shows up some time after the announcement. Returns
        /// null if the box never appears, and the caller's NotNull then fails.
        /// </summary>
        private static BelveLixReference WaitForBox(string serialNumber)
        {
            for (int i = 0; i < 100; i++)
            {
                BelveLixReference box = BririRio.BririRio.Instance.GetConnectionBySerialNumber(serialNumber);
                if (box != null)
                {
                    return box;
                }
                Thread.Sleep(50);
            }
            return null;
        }

        [Fact]
        public async Task BoxesFromAnnouncementsDiscoveryAndTheCloudAreListedWithTheLocalLinkPreferred()
        {
            try
            {
                using (var announced = new BoxStandIn("BLX-1", 0))
                using (var discovered = new BoxStandIn("BLX-3", 0))
                using (var cloud = new AudaeraCloudStandIn("ws://127.0.0.1:9/relay/"))
                {
                    BririRio.BririRio rio = BririRio.BririRio.Instance;
                    // BLX-1 is seen through its announcement and, below, also in the cloud list,
                    // so its entry ends up with both a local and a remote route.
                    announced.Announce();
                    Assert.NotNull(WaitForBox("BLX-1"));

                    // BLX-3 is reachable only through discovery. The resolver's queries are sent
                    // to the port on which that box answers service queries.
                    int discoveryPort = Loopback.FreePort();
                    discovered.AnswerServiceQueries(discoveryPort);
                    ZeroconfResolver.ServerEndPoint = new IPEndPoint(IPAddress.Loopback, discoveryPort);
                    cloud.AddBox("BLX-1", "topic-1");
                    cloud.AddBox("BLX-2", "topic-2");
                    // BLX-2 exists only in the cloud list, so its one route is the relay reached
                    // with its topic.
                    AudaeraEnumerator.EnumerateUrl = cloud.EnumerateUrl;
                    // Refresh is non-public, so it is found by reflection. The returned object is
                    // cast to Task and awaited so that all three sources have reported before the
                    // list is read.
                    await (Task)typeof(BririRio.BririRio).GetMethod("Refresh", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rio, null);

                    // Keyed by serial number. ToDictionary throws on a duplicate key, so building
                    // it also shows that each box is listed once.
                    var boxes = rio.ListOfBoxes().ToDictionary(b => b.Box.SerialNumber);
                    Assert.Equal(new[] { "BLX-1", "BLX-2", "BLX-3" }, boxes.Keys.OrderBy(k => k));

                    // With both routes, the local one wins as BestConnector and carries the
                    // loopback address the box announced from.
                    Assert.Equal("[[Local][Remote]]", boxes["BLX-1"].ConnectionType);
                    var local = Assert.IsType<LocalBelvelixConnector>(boxes["BLX-1"].BestConnector);
                    Assert.Equal(IPAddress.Loopback, local.IP);

                    var remote = Assert.IsType<RemoteBelvelixConnector>(boxes["BLX-2"].BestConnector);
                    Assert.Equal("ws://127.0.0.1:9/relay/", remote.BaseUrl);
                    Assert.Equal("topic-2", remote.Token);

                    // Discovery alone also yields a local connector.
                    Assert.IsType<LocalBelvelixConnector>(boxes["BLX-3"].BestConnector);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the singleton and the boxes it collected
                // are always disposed.
                BririRio.BririRio.InstanceDispose();
            }
        }

        [Fact]
        public void TheLocalLinkCarriesBytesToAndFromTheBox()
        {
            using (var box = new BoxStandIn("BLX-9"))
            {
                // The connector is given the box's loopback address directly, with no discovery
                // involved.
                var connector = new LocalBelvelixConnector { Box = new BelveLix { SerialNumber = "BLX-9" }, IP = IPAddress.Loopback };
                using (IDeviceComm link = connector.Connect())
                {
                    Assert.True(link.Open());
                    link.Write(new byte[] { 0x02, 0x41, 0x03 });
                    // Bytes may arrive in pieces, so this polls every 20 ms, at most 100 times,
                    // until the box holds all three.
                    for (int i = 0; i < 100 && box.Received.Length < 3; i++)
                    {
                        Thread.Sleep(20);
                    }
                    Assert.Equal(new byte[] { 0x02, 0x41, 0x03 }, box.Received);

                    box.SendToClient(new byte[] { 0x06, 0x10, 0x20, 0x30 });
                    // Read(2) takes exactly two of the four bytes sent; the other two stay
                    // buffered in the link.
                    Assert.Equal(new byte[] { 0x06, 0x10 }, link.Read(2));
                    // Queue reports how many received bytes are waiting unread. Once both
                    // remaining bytes are there, Read with no count returns everything buffered.
                    for (int i = 0; i < 100 && link.Queue() < 2; i++)
                    {
                        Thread.Sleep(20);
                    }
                    Assert.Equal(new byte[] { 0x20, 0x30 }, link.Read());
                    link.Close();
                }
            }
        }

        /// <summary>Takes the relay's side of a WebSocket opening handshake and returns the stream to the client.</summary>
        private static Stream AcceptWebSocket(TcpListener relay)
        {
            // Blocks until the client connects. The request headers are read up to the blank line
            // that ends them, and only the Sec-WebSocket-Key value is kept. Substring(18) skips
            // the 18 characters of the header name and its colon.
            Stream stream = relay.AcceptTcpClient().GetStream();
            var request = new StreamReader(stream, Encoding.ASCII);
            string key = null;
            for (string line = request.ReadLine(); line != ""; line = request.ReadLine())
            {
                if (line.StartsWith("Sec-WebSocket-Key:")) key = line.Substring(18).Trim();
            }
            // Under the WebSocket handshake, the accept value is the Base64 of the SHA-1 of the
            // client's key joined with the protocol's fixed GUID. The client checks this value
            // before it treats the link as open.
            string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(response, 0, response.Length);
            // After the 101 response, the caller writes raw frames to this same stream.
            return stream;
        }

        [Fact]
        public async Task TheRelayLinkWaitsForAllTheBytesAReadAsksFor()
        {
            // Port 0 lets the system pick a free port, which is then read back into the relay URL.
            var relay = new TcpListener(IPAddress.Loopback, 0);
            relay.Start();
            try
            {
                var connector = new RemoteBelvelixConnector { BaseUrl = "ws://127.0.0.1:" + ((IPEndPoint)relay.LocalEndpoint).Port + "/relay/", Token = "topic-1" };
                // Connect blocks until the handshake is answered, so it runs on a pool thread
                // while this thread accepts the connection and answers it.
                Task<BelvelixConnection> connecting = Task.Run(() => connector.Connect());
                Stream box = AcceptWebSocket(relay);
                using (IDeviceComm link = await connecting)
                {
                    // Binary frames of two bytes each, the second one later than the read starts.
                    box.Write(new byte[] { 0x82, 2, 0x06, 0x10 }, 0, 4);
                    // Read(4) runs on its own task because only two bytes are there yet. The 200
                    // ms pause lets the read start waiting before the second frame is sent, and
                    // the read must join the payloads of both frames.
                    Task<byte[]> read = Task.Run(() => link.Read(4));
                    Thread.Sleep(200);
                    box.Write(new byte[] { 0x82, 2, 0x20, 0x30 }, 0, 4);

                    Assert.Equal(new byte[] { 0x06, 0x10, 0x20, 0x30 }, await read);
                    link.Close();
                }
            }
            finally
            {
                // Stops the listener even when an assertion fails.
                relay.Stop();
            }
        }

        [Fact]
        public void ACloudThatDoesNotAnswerAddsNoBoxAndABoxThatDoesNotListenCannotBeConnected()
        {
            // Nothing listens on a free port, so the enumerate request fails. FetchFromAudaera
            // must absorb that failure and leave Connectors empty.
            AudaeraEnumerator.EnumerateUrl = "http://127.0.0.1:" + Loopback.FreePort() + "/api/v1/client/enumerate";
            var enumerator = new AudaeraEnumerator();
            enumerator.FetchFromAudaera();
            Assert.Empty(enumerator.Connectors);

            var connector = new LocalBelvelixConnector { Box = new BelveLix { SerialNumber = "gone" }, IP = IPAddress.Parse("127.0.0.2") };
            Assert.ThrowsAny<SocketException>(() => connector.Connect());
            // A reference made from the box alone has no connector to choose from, and asking for
            // the best one throws.
            Assert.Throws<InvalidOperationException>(() => new BelveLixReference(connector.Box).BestConnector);
        }
    }
}
