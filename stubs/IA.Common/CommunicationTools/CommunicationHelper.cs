// Stand-in for the IA in-house communication library (not served here), written from its callers
// (part 026, SeldavexHardwareTeslaAPI).

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using IA.Common.StandardCommunication;

namespace IA.Common.CommunicationTools
{
    public delegate void EventReceivedHandler(ushort command, Parameters parameters, Stream data, int dataLength);

    /// <summary>
    /// Speaks the command protocol over a Communication link. A frame is a flags byte, the 16-bit
    /// code, the 16-bit payload length (both little-endian) and the payload. A command goes out
    /// with flags 0 and its reply comes back with the same code; a frame with the EventBit flag set
    /// is an event the device sent on its own and goes to the receiver set for its code.
    /// </summary>
    public class CommunicationHelper : IDisposable
    {
        private readonly Dictionary<ushort, EventReceivedHandler> eventReceivers = new Dictionary<ushort, EventReceivedHandler>();
        private readonly object sendLock = new object();
        private readonly object replyLock = new object();
        private CommunicationBase communication;
        private ushort? pendingCode;
        private byte[] reply;
        private bool linkLost;

        /// <summary>
        /// The time a reply may take before the link's TimeoutHandler is asked.
        /// </summary>
        public int ReplyTimeout { get; set; } = 2000;

        public CommunicationBase Communication
        {
            get => communication;
            set
            {
                if (communication != null)
                    communication.Disconnected -= OnDisconnected;
                communication = value;
                if (communication != null)
                    communication.Disconnected += OnDisconnected;
            }
        }

        /// <summary>
        /// The bit of a frame's flags byte that marks a device event.
        /// </summary>
        public int EventBit { get; set; }

        public bool IsConnected => communication != null && communication.IsConnected;

        public event Action ConnectionLost;

        public event Action Disconnected;

        public void Connect(long deviceId)
        {
            communication.Connect(deviceId);
            if (!communication.IsConnected)
                return;

            Stream stream = communication.Stream;
            var reader = new Thread(() => ReadLoop(stream)) { IsBackground = true, Name = "CommunicationHelper reader" };
            reader.Start();
        }

        public void SendCommand(Enum command, Parameters parameters)
        {
            ushort code = Convert.ToUInt16(command);
            lock (sendLock)
            {
                Stream stream = communication?.Stream;
                if (stream == null)
                    throw new InvalidOperationException("The device is not connected.");

                lock (replyLock)
                {
                    pendingCode = code;
                    reply = null;
                    linkLost = false;
                }

                WriteFrame(stream, 0, code, parameters.ToArray());

                lock (replyLock)
                {
                    while (reply == null)
                    {
                        if (linkLost)
                            throw new IOException("The device link was lost while waiting for the reply to command 0x" + code.ToString("X4") + ".");

                        if (!Monitor.Wait(replyLock, ReplyTimeout) && reply == null && !linkLost)
                        {
                            if (communication.TimeoutHandler == null || !communication.TimeoutHandler(code))
                            {
                                pendingCode = null;
                                throw new TimeoutException("No reply to command 0x" + code.ToString("X4") + ".");
                            }
                        }
                    }
                    pendingCode = null;
                    parameters.Reset(reply);
                }
            }
        }

        public void SendCommand(Enum command, ref Parameters parameters)
        {
            SendCommand(command, parameters);
        }

        public Parameters SendCommand(Enum command)
        {
            var parameters = new Parameters();
            SendCommand(command, parameters);
            return parameters;
        }

        public void SetEventReceiver(Enum eventCode, EventReceivedHandler receiver)
        {
            lock (eventReceivers)
            {
                eventReceivers[Convert.ToUInt16(eventCode)] = receiver;
            }
        }

        public void Dispose()
        {
            communication?.Disconnect();
            Communication = null;
            lock (eventReceivers)
            {
                eventReceivers.Clear();
            }
        }

        private void OnDisconnected()
        {
            Disconnected?.Invoke();
        }

        private void ReadLoop(Stream stream)
        {
            try
            {
                while (true)
                {
                    byte[] header = ReadExactly(stream, 5);
                    ushort code = BitConverter.ToUInt16(header, 1);
                    byte[] payload = ReadExactly(stream, BitConverter.ToUInt16(header, 3));

                    if ((header[0] & (1 << EventBit)) != 0)
                    {
                        EventReceivedHandler receiver;
                        lock (eventReceivers)
                        {
                            eventReceivers.TryGetValue(code, out receiver);
                        }
                        receiver?.Invoke(code, new Parameters(payload), new MemoryStream(payload, false), payload.Length);
                    }
                    else
                    {
                        lock (replyLock)
                        {
                            if (pendingCode == code)
                            {
                                reply = payload;
                                Monitor.PulseAll(replyLock);
                            }
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // A link closed by Disconnect has already said so; any other end is a lost device.
                bool lost = communication != null && communication.Stream == stream;
                lock (replyLock)
                {
                    linkLost = true;
                    Monitor.PulseAll(replyLock);
                }
                if (lost)
                {
                    communication.Lost(stream);
                    ConnectionLost?.Invoke();
                }
            }
        }

        private static void WriteFrame(Stream stream, byte flags, ushort code, byte[] payload)
        {
            var frame = new byte[5 + payload.Length];
            frame[0] = flags;
            BitConverter.GetBytes(code).CopyTo(frame, 1);
            BitConverter.GetBytes((ushort)payload.Length).CopyTo(frame, 3);
            payload.CopyTo(frame, 5);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }
    }
}
