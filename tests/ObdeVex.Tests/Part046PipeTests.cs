/*
 * Runs two pipe controllers against each other in one process and checks that messages and request
 * answers cross between them, then checks the framing StreamString uses on a stream. PipePair
 * builds both ends, retries Start until each end reports Connected, and gives the peer an
 * auto-reply for request messages.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonComunications;
using PipeComunication;
using PipeComunication.Common;
using Xunit;

namespace ObdeVex.Tests
{
    // Not beside the logging test: the pipes log to its "File" logger.
    [Collection("File logger")]
    public class Part046PipeTests
    {
        /// <summary>
        /// Two messengers on this machine with swapped pipe names, as the app and its peer run.
        /// The peer answers a request "x|request|name" with "x|request|name|value".
        /// </summary>
        private class PipePair
        {
            /// <summary>
            /// Filled by the peer's receive callback and drained by the tests with a timeout; the
            /// incoming-connection notice is kept out.
            /// </summary>
            public readonly BlockingCollection<string> ReceivedByPeer = new BlockingCollection<string>();
            public readonly TwoWayPipeComunicationControler App;
            public readonly TwoWayPipeComunicationControler Peer;
            /// <summary>
            /// Counts Connected events from both controllers, so 2 means both ends are up; Volatile
            /// and Interlocked guard it against events raised on other threads.
            /// </summary>
            private int connected;

            public PipePair()
            {
                string appIn = "obdevex-test-" + Guid.NewGuid().ToString("N");
                string peerIn = "obdevex-test-" + Guid.NewGuid().ToString("N");
                // Declared before construction so the handler's closure can capture it and answer
                // through the peer itself.
                TwoWayPipeComunicationControler peer = null;
                App = new TwoWayPipeComunicationControler(appIn, peerIn, message => { }, OnStateChanged);
                peer = new TwoWayPipeComunicationControler(peerIn, appIn, message =>
                {
                    if (message != CommonMessages.IncomingConnection)
                        ReceivedByPeer.Add(message);
                    if (message.Contains("|request|"))
                        peer.EnqueueMessage(message + "|" + (message.EndsWith("serialNumber") ? "12345" : "42.5"));
                }, OnStateChanged);
                Peer = peer;

                // Like the app's device watcher, Start is tried again until the peer listens.
                for (int i = 0; i < 100 && Volatile.Read(ref connected) < 2; i++)
                {
                    if (i % 10 == 0)
                        App.Start();
                    Thread.Sleep(50);
                }
                Assert.Equal(2, Volatile.Read(ref connected));
            }

            private void OnStateChanged(object sender, EventArgs e)
            {
                if (((ConnectionStateChangedEventArgs)e).connectionState == EConnectionState.Connected)
                    Interlocked.Increment(ref connected);
            }
        }

        [Fact]
        public void MessagesReachThePeerOnceBothPipesConnect()
        {
            var pair = new PipePair();

            pair.App.EnqueueMessage("0|frequency|1000");
            pair.App.EnqueueMessage("0|toneSwitch|On");

            Assert.True(pair.ReceivedByPeer.TryTake(out string first, 5000));
            Assert.True(pair.ReceivedByPeer.TryTake(out string second, 5000));
            // Arrival order is not asserted, so both messages are sorted ordinally before
            // comparing.
            Assert.Equal(new[] { "0|frequency|1000", "0|toneSwitch|On" }, new[] { first, second }.OrderBy(m => m, StringComparer.Ordinal).ToArray());
        }

        [Fact]
        public async Task RequestsGetThePeersValueBack()
        {
            var pair = new PipePair();

            // Both the async and the blocking request calls return only the value part of the
            // reply, not the echoed request.
            Assert.Equal("12345", await pair.App.EnqueueMessageWaitForResponseAsync("-1|request|serialNumber"));
            Assert.Equal("42.5", pair.App.EnqueueMessageWaitForResponse("0|request|outputLevel"));
        }

        [Fact]
        public void FramingIsATwoByteLengthThenUtf8()
        {
            string message = new string('é', 150);
            var stream = new MemoryStream();

            // 150 copies of é take two UTF-8 bytes each, 300 in all, and the 2-byte prefix makes
            // 302 written.
            Assert.Equal(302, new StreamString(stream).WriteString(message));
            byte[] bytes = stream.ToArray();
            // The length is big-endian: 1 * 256 + 44 = 300.
            Assert.Equal(new byte[] { 1, 44 }, bytes.Take(2).ToArray());
            Assert.Equal(Encoding.UTF8.GetBytes(message), bytes.Skip(2).ToArray());

            // A pipe may hand a long message over in pieces; it is read whole.
            Assert.Equal(message, new StreamString(new TrickleStream(bytes)).ReadString());
        }

        /// <summary>
        /// A readable stream that gives at most 16 bytes a read.
        /// </summary>
        private class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] bytes) : base(bytes)
            {
            }

            /// <summary>
            /// Caps each read at 16 bytes, so the 300-byte body needs at least 19 reads (18 full
            /// and one of 12) and ReadString must loop until the length is met.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, Math.Min(count, 16));
            }
        }
    }
}
