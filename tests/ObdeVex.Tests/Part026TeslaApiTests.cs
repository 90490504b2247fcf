/*
 * Exercises TeslaConnector, TeslaDevice and TeslaChannel against FakeTeslaBoard, a
 * CommunicationBase subclass injected into the connector's private communication helper. Opening
 * the fake device joins two loopback TCP sockets. The client end goes to the communication stack,
 * and the other end is served by a background thread that records each command in Commands and
 * answers at once. Both directions use one frame: a flag byte (0 for a reply, 1 for an event), a
 * two-byte code, a two-byte payload length, then the payload. Tests read commands in order with
 * Next and push unsolicited events with SendEvent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using IA.Common.CommunicationTools;
using IA.Common.StandardCommunication;
using Seldavex.Hardware.TeslaAPI;
using Seldavex.Hardware.TeslaAPI.Enums;
using Seldavex.Hardware.TeslaAPI.Events;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The Tesla API over the comms stub (stubs/IA.Common) to a fake Tesla board with two
    /// channels, reached over a loopback socket in place of USB CDC.
    /// </summary>
    public class Part026TeslaApiTests : IDisposable
    {
        /// <summary>
        /// Every connector a test builds is kept here so Dispose can close them all.
        /// </summary>
        private readonly List<TeslaConnector> connectors = new List<TeslaConnector>();

        private class FakeTeslaBoard : CommunicationBase
        {
            public const long Id = 7;
            /// <summary>
            /// Received commands in arrival order. The collection is completed when the link
            /// closes, so waiting takers stop early.
            /// </summary>
            public readonly BlockingCollection<KeyValuePair<ushort, byte[]>> Commands = new BlockingCollection<KeyValuePair<ushort, byte[]>>();
            /// <summary>
            /// Day byte of the calibration answer; a test changes it to make the date invalid.
            /// </summary>
            public byte CalibrationDay = 5;
            /// <summary>
            /// Last level set per key, taken from the first two bytes of the set-level payload (the
            /// channel mask).
            /// </summary>
            private readonly Dictionary<ushort, float> levels = new Dictionary<ushort, float>();
            private Stream board;

            /// <summary>
            /// Reports a single device id, and Open rejects any other id with IOException.
            /// </summary>
            public override IEnumerable<long> FindDevices()
            {
                return new[] { Id };
            }

            protected override Stream Open(long deviceId)
            {
                if (deviceId != Id)
                    throw new IOException("No device " + deviceId);

                // Port 0 lets the system pick a free port. The listener is stopped after its
                // single accept because no further connections are made.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var client = new TcpClient();
                client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                // The connect completes against the listener's backlog before AcceptTcpClient
                // runs, so doing both on one thread does not block.
                board = listener.AcceptTcpClient().GetStream();
                listener.Stop();
                // A background thread, so a Serve loop still blocked on its socket never keeps the
                // process alive.
                new Thread(Serve) { IsBackground = true }.Start();
                // The product set here is what device.ProductName later reports.
                ProductInformation = new ProductInformation { Product = "Tesla" };
                return client.GetStream();
            }

            public void SendEvent(ushort code, byte[] payload)
            {
                // Flag 1 marks the frame as an unsolicited event rather than a reply.
                Write(1, code, payload);
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        // The five-byte header holds the flag in byte 0 (ignored here), the code
                        // in bytes 1–2 and the payload length in bytes 3–4.
                        byte[] header = Read(5);
                        ushort code = BitConverter.ToUInt16(header, 1);
                        byte[] payload = Read(BitConverter.ToUInt16(header, 3));
                        Commands.Add(new KeyValuePair<ushort, byte[]>(code, payload));
                        // Every command gets a reply with flag 0, including codes whose answer is
                        // empty.
                        Write(0, code, Answer(code, payload));
                    }
                }
                catch (IOException)
                {
                    // EndOfStreamException derives from IOException, so closing the link ends the
                    // loop here. Completing the collection makes a pending TryTake on an empty
                    // collection return false at once instead of waiting out its timeout.
                    Commands.CompleteAdding();
                }
            }

            private byte[] Answer(ushort code, byte[] payload)
            {
                switch (code)
                {
                    case 0x220: // number of channels
                        return new byte[] { 2 };
                    case 0x120: // serial
                        return BitConverter.GetBytes(123456789UL);
                    case 0x4001: // calibration: day, month, year, then the BEEP serial
                        // The answer is 1 + 1 + 2 + 4 = 8 bytes: day, month, a two-byte year and a
                        // four-byte serial.
                        return new byte[] { CalibrationDay, 3 }.Concat(BitConverter.GetBytes((short)2021)).Concat(BitConverter.GetBytes(4711)).ToArray();
                    case 0x311: // set level: the mode it was applied in
                        // The key is the channel mask at offset 0 and the level is the float at
                        // offset 2. The one-byte answer is the mode the device reads back.
                        levels[BitConverter.ToUInt16(payload, 0)] = BitConverter.ToSingle(payload, 2);
                        return new byte[] { 1 };
                    case 0x312: // get level and mode
                        // Returns the four bytes of the stored float followed by mode byte 1.
                        return BitConverter.GetBytes(levels[BitConverter.ToUInt16(payload, 0)]).Concat(new byte[] { 1 }).ToArray();
                    case 0x350: // max levels
                        // Eleven bytes from 100 to 110, one per reported frequency, so max[10]
                        // comes out as 110.
                        return Enumerable.Range(100, 11).Select(b => (byte)b).ToArray();
                    default:
                        return new byte[0];
                }
            }

            private void Write(byte flags, ushort code, byte[] payload)
            {
                // BitConverter follows the machine's byte order, little-endian on the usual
                // platforms, which matches the {2, 0} mask bytes the tests expect.
                byte[] frame = new[] { flags }.Concat(BitConverter.GetBytes(code)).Concat(BitConverter.GetBytes((ushort)payload.Length)).Concat(payload).ToArray();
                // Replies from the Serve thread and events from the test thread share one stream,
                // and the lock keeps their frames from interleaving.
                lock (this)
                {
                    board.Write(frame, 0, frame.Length);
                }
            }

            private byte[] Read(int count)
            {
                var buffer = new byte[count];
                // Stream.Read may return fewer bytes than requested, so the loop runs until count
                // bytes have arrived. A return of 0 means the peer has closed.
                for (int read = 0; read < count; )
                {
                    int n = board.Read(buffer, read, count - read);
                    if (n == 0)
                        throw new EndOfStreamException();
                    read += n;
                }
                return buffer;
            }
        }

        private TeslaConnector ConnectorTo(FakeTeslaBoard board)
        {
            var connector = new TeslaConnector();
            // Reaches the private field "communicationHelper" by reflection. If that field is
            // renamed, GetValue is called on null and this line throws.
            var helper = (CommunicationHelper)typeof(TeslaConnector).GetField("communicationHelper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connector);
            helper.Communication = board;
            connectors.Add(connector);
            return connector;
        }

        /// <summary>
        /// Closes each link, so that no board or reader thread is left blocked on its socket when
        /// the test domain unloads (Mono may crash aborting such a thread).
        /// </summary>
        public void Dispose()
        {
            connectors.ForEach(connector => connector.Dispose());
        }

        private static KeyValuePair<ushort, byte[]> Next(FakeTeslaBoard board)
        {
            // Waits up to five seconds, and fails the test on a timeout or when the link has
            // closed with nothing left to take.
            Assert.True(board.Commands.TryTake(out KeyValuePair<ushort, byte[]> command, 5000));
            return command;
        }

        [Fact]
        public void ConnectorOpensTheFoundDeviceAndSwitchesTheMicOffOnDispose()
        {
            var board = new FakeTeslaBoard();
            var connector = ConnectorTo(board);

            Assert.Equal(new[] { FakeTeslaBoard.Id }, connector.FindDevices());
            // Id 8 is not offered, Open throws IOException, and ConnectToDevice yields null.
            Assert.Null(connector.ConnectToDevice(8));
            TeslaDevice device = connector.ConnectToDevice(FakeTeslaBoard.Id);

            Assert.Equal(2, device.Channels.Length);
            Assert.Equal("Tesla", device.ProductName);
            Assert.True(device.IsConnected);
            // The first command after connecting is the channel-count query, whose answer of 2
            // gives the two channels.
            Assert.Equal(0x220, Next(board).Key);

            connector.Dispose();
            // Disposing sends 0x511 with a single zero byte as the last command before the link
            // closes.
            KeyValuePair<ushort, byte[]> last = Next(board);
            Assert.Equal(0x511, last.Key);
            Assert.Equal(new byte[] { 0 }, last.Value);
            Assert.False(device.IsConnected);
        }

        [Fact]
        public void DeviceReadsItsDataAndFollowsItsEvents()
        {
            var board = new FakeTeslaBoard();
            TeslaDevice device = ConnectorTo(board).ConnectToDevice(FakeTeslaBoard.Id);

            Assert.Equal(123456789UL, device.GetSerialNo());
            Assert.Equal(new DateTime(2021, 3, 5), device.GetCalibrationDate());
            Assert.Equal(4711, device.GetSerialNoBeep());
            board.CalibrationDay = 0;
            // A day byte of 0 makes GetCalibrationDate return default(DateTime) rather than throw.
            Assert.Equal(default(DateTime), device.GetCalibrationDate());

            var presses = new BlockingCollection<bool>();
            var rooms = new BlockingCollection<ToneSound[]>();
            var errors = new BlockingCollection<Error>();
            device.IsPatientButtonPressedChanged += (s, e) => presses.Add(e.IsPatientButtonPressed);
            device.RoomSoundUpdated += (s, e) => rooms.Add(e.NoiseLevels);
            device.ErrorOccured += (s, e) => errors.Add(e.ErrorCode);

            // These three 0x2505 events must yield exactly two change notifications, true then
            // false; Assert.Empty at the end confirms there is no third.
            board.SendEvent(0x2505, new byte[] { 2 });
            board.SendEvent(0x2505, new byte[] { 3 });
            board.SendEvent(0x2505, new byte[] { 1 });
            // Eight shorts: the first seven are per-frequency values, and the eighth is read back
            // as TotalRms.
            board.SendEvent(0x2508, new short[] { 4567, -150, 0, 100, 200, 300, 400, 999 }.SelectMany(BitConverter.GetBytes).ToArray());
            board.SendEvent(0x3000, new byte[] { 110 });

            Assert.True(presses.TryTake(out bool first, 5000));
            Assert.True(presses.TryTake(out bool second, 5000));
            Assert.Equal(new[] { true, false }, new[] { first, second });
            Assert.True(rooms.TryTake(out ToneSound[] room, 5000));
            Assert.Equal(new[] { 125, 250, 500, 1000, 2000, 4000, 8000 }, room.Select(t => t.Frequency).ToArray());
            // 4567 becomes 45 and -150 becomes -1, which matches dividing by 100 and dropping the
            // fraction toward zero.
            Assert.Equal(new double[] { 45, -1, 0, 1, 2, 3, 4 }, room.Select(t => t.Level).ToArray());
            Assert.Equal((short)999, device.TotalRms);
            Assert.True(errors.TryTake(out Error error, 5000));
            // The 0x3000 event with byte 110 raises ErrorOccured with ERR_LEVEL_TOO_HIGH.
            Assert.Equal(Error.ERR_LEVEL_TOO_HIGH, error);
            Assert.Empty(presses);
        }

        [Fact]
        public void NoiseLevelsAreNullBeforeTheFirstRoomSoundEvent()
        {
            TeslaDevice device = ConnectorTo(new FakeTeslaBoard()).ConnectToDevice(FakeTeslaBoard.Id);

            Assert.Null(device.NoiseLevels);
        }

        [Fact]
        public void ChannelCommandsCarryTheChannelMask()
        {
            var board = new FakeTeslaBoard();
            TeslaChannel second = ConnectorTo(board).ConnectToDevice(FakeTeslaBoard.Id).Channels[1];
            // Discards the channel-count query so the following Next calls see channel commands
            // only.
            Next(board);

            // Channel index 1 sends mask 2 (bit 1) as the first two bytes of its payload. The set
            // answer's byte 1 is read back as cdBHL.
            second.SetOutputLevel(42.5f);
            Assert.Equal(OutputLevelMode.cdBHL, second.LastReadedOutputLevelMode);
            Assert.Equal(42.5f, second.GetOutputLevel());
            Assert.Equal(new byte[] { 2, 0 }.Concat(BitConverter.GetBytes(42.5f)).ToArray(), Next(board).Value);
            // Drops the get-level command that GetOutputLevel issued.
            Next(board);

            ToneSound[] max = second.GetMax();
            // GetMax maps the eleven answer bytes onto these frequencies in order.
            Assert.Equal(new[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 }, max.Select(t => t.Frequency).ToArray());
            Assert.Equal(110, max[10].Level);
            Next(board);

            second.SetOutputSpeaker(Speaker.Right);
            // The speaker follows the channel mask as a four-byte value.
            Assert.Equal(new byte[] { 2, 0, 3, 0, 0, 0 }, Next(board).Value);
            second.SetToneSwitchMode(true, ToneSwitchType.TONE_PUSLE);
            KeyValuePair<ushort, byte[]> mode = Next(board);
            Assert.Equal(0x503, mode.Key);
            // The switch flag and the tone type follow the mask as one byte each.
            Assert.Equal(new byte[] { 2, 0, 2, 2 }, mode.Value);
        }
    }
}
