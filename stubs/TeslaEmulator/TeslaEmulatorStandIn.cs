// Stand-in for the Tesla audiometer, a device that is not here: the emulator program that part 047's
// TeslaEmulatorDevice/Channel talk to over two named pipes. It keeps the state the app sets (frequency,
// level, speaker side, tone switch and the other channel settings), answers the app's requests from that
// state, sends room-noise readings while the microphone is on, and acts as a patient with the hearing
// thresholds it was given: it holds the response button down while a tone at or above the threshold of
// that ear and frequency is on.
//
// Protocol: the peer listens on pipe "na2" (in) and connects to the app's pipe "na1" (out). A frame is a
// 2-byte big-endian length and UTF-8 text. The app sends "ch|key|value" (ch 0 or 1, or -1 for the device)
// and requests "ch|request|key", answered "ch|request|key|value". The peer sends "patientResponse|True"
// or "|False" and "microphonInputValue|level".

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TeslaEmulator
{
    public class TeslaEmulatorStandIn : IDisposable
    {
        private readonly string serverName;
        private readonly string clientName;
        private readonly object sendLock = new object();
        private readonly ManualResetEventSlim outboundReady = new ManualResetEventSlim(false);
        private readonly object stateLock = new object();
        private readonly Channel[] channels = { new Channel(), new Channel() };
        private readonly Dictionary<string, string> deviceSettings = new Dictionary<string, string>();
        private readonly Dictionary<(string Side, int Frequency), double> thresholds = new Dictionary<(string, int), double>();
        private readonly List<NamedPipeServerStream> inbound = new List<NamedPipeServerStream>();
        private NamedPipeClientStream outbound;
        private Timer noiseTimer;
        private volatile bool running;
        private bool buttonPressed;

        public TeslaEmulatorStandIn(string serverName = "na2", string clientName = "na1")
        {
            this.serverName = serverName;
            this.clientName = clientName;
        }

        /// <summary>
        /// The headphones' maximum level at 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 and
        /// 8000 Hz, in the order the app reads them.
        /// </summary>
        public int[] MaxLevels { get; set; } = { 90, 110, 120, 120, 120, 120, 120, 120, 120, 110, 100 };

        public ulong SerialNumber { get; set; } = 1;

        public DateTime CalibrationDate { get; set; } = DateTime.Today;

        /// <summary>
        /// The room noise level sent while the microphone is on.
        /// </summary>
        public double RoomNoise { get; set; } = 30;

        /// <summary>
        /// How often the room noise is sent, in milliseconds.
        /// </summary>
        public int NoiseInterval { get; set; } = 500;

        /// <summary>
        /// The patient's reaction time in milliseconds: the button follows the tone this much later.
        /// </summary>
        public int ReactionTime { get; set; } = 200;

        /// <summary>
        /// True once both pipes are connected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (inbound)
                {
                    return inbound.Any(pipe => pipe.IsConnected) && outbound?.IsConnected == true;
                }
            }
        }

        /// <summary>
        /// The patient hears a tone at the frequency in this ear ("Left" or "Right") from this level up.
        /// Without a threshold the patient does not hear the frequency.
        /// </summary>
        public void SetHearingThreshold(string side, int frequency, double level)
        {
            lock (stateLock)
            {
                thresholds[(side, frequency)] = level;
            }
        }

        /// <summary>
        /// What the app last set on the channel under the key (frequency, outputLevel, speakerSide,
        /// toneSwitch, ...), or null.
        /// </summary>
        public string GetChannelSetting(int channel, string key)
        {
            lock (stateLock)
            {
                return channels[channel].Settings.TryGetValue(key, out string value) ? value : null;
            }
        }

        /// <summary>
        /// Listens for the app and connects to it; the app connects back on its own.
        /// </summary>
        public void Start()
        {
            running = true;
            outboundReady.Reset();
            new Thread(Accept) { IsBackground = true, Name = "Tesla emulator accept" }.Start();
            new Thread(ConnectOut) { IsBackground = true, Name = "Tesla emulator out" }.Start();
        }

        /// <summary>
        /// Closes both pipes, as a device that is unplugged.
        /// </summary>
        public void Stop()
        {
            running = false;
            outboundReady.Set();
            noiseTimer?.Dispose();
            noiseTimer = null;
            // The inbound side first: the app's last word on losing its inbound pipe finds no
            // listener, so the app drops its outbound pipe too.
            lock (inbound)
            {
                inbound.ForEach(pipe => pipe.Dispose());
                inbound.Clear();
            }
            lock (sendLock)
            {
                outbound?.Dispose();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void ConnectOut()
        {
            while (running)
            {
                var pipe = new NamedPipeClientStream(".", clientName, PipeDirection.Out);
                try
                {
                    pipe.Connect(200);
                    lock (sendLock)
                    {
                        outbound = pipe;
                    }
                    outboundReady.Set();
                    return;
                }
                catch (Exception)
                {
                    pipe.Dispose();
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Takes every connection the app makes to the inbound pipe (it may connect again before the
        /// first connection is used) and reads the messages of each.
        /// </summary>
        private void Accept()
        {
            try
            {
                while (running)
                {
                    var pipe = new NamedPipeServerStream(serverName, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances);
                    lock (inbound)
                    {
                        if (!running)
                        {
                            pipe.Dispose();
                            return;
                        }
                        inbound.Add(pipe);
                    }
                    pipe.WaitForConnection();
                    new Thread(() => Receive(pipe)) { IsBackground = true, Name = "Tesla emulator in" }.Start();
                }
            }
            catch (Exception)
            {
                // The stand-in was stopped.
            }
        }

        private void Receive(NamedPipeServerStream pipe)
        {
            try
            {
                // The app may ask at once; its answers go out once this side is connected too.
                outboundReady.Wait();
                while (running)
                {
                    int high = pipe.ReadByte();
                    int low = pipe.ReadByte();
                    if (high < 0 || low < 0)
                    {
                        break;
                    }
                    var buffer = new byte[high * 256 + low];
                    for (int read = 0; read < buffer.Length;)
                    {
                        int count = pipe.Read(buffer, read, buffer.Length - read);
                        if (count == 0)
                        {
                            throw new EndOfStreamException();
                        }
                        read += count;
                    }
                    Handle(Encoding.UTF8.GetString(buffer));
                }
            }
            catch (Exception)
            {
                // The app went away or the stand-in was stopped.
            }
        }

        private void Handle(string message)
        {
            string[] parts = message.Split('|');
            if (parts.Length < 3 || !int.TryParse(parts[0], out int channel))
            {
                // Control words of the pipe link ("Alive") need no answer.
                return;
            }

            if (parts[1] == "request")
            {
                Send(message + "|" + Answer(channel, parts[2]));
                return;
            }

            lock (stateLock)
            {
                if (channel < 0)
                {
                    deviceSettings[parts[1]] = parts[2];
                }
                else
                {
                    channels[channel].Settings[parts[1]] = parts[2];
                }
            }

            if (channel < 0 && parts[1] == "microphonEnable")
            {
                noiseTimer?.Dispose();
                noiseTimer = parts[2] == "true" ? new Timer(_ => Send("microphonInputValue|" + RoomNoise.ToString(CultureInfo.InvariantCulture)), null, 0, NoiseInterval) : null;
            }

            if (ReactionTime > 0)
            {
                Task.Delay(ReactionTime).ContinueWith(_ => UpdateButton());
            }
            else
            {
                UpdateButton();
            }
        }

        private string Answer(int channel, string key)
        {
            lock (stateLock)
            {
                switch (key)
                {
                    case "maxVolumes":
                        return string.Join(",", MaxLevels);
                    case "channelsCount":
                        return channels.Length.ToString();
                    case "serialNumber":
                        return SerialNumber.ToString();
                    case "calibrationDate":
                        return CalibrationDate.ToString("dd MM yyyy", CultureInfo.InvariantCulture);
                    default:
                        // outputLevel, pulseDelayTime: what the app set last, as it sent it.
                        return channel >= 0 && channels[channel].Settings.TryGetValue(key, out string value) ? value : "0";
                }
            }
        }

        /// <summary>
        /// Presses or releases the button as the tones now on call for.
        /// </summary>
        private void UpdateButton()
        {
            bool pressed;
            lock (stateLock)
            {
                pressed = channels.Any(Hears);
                if (pressed == buttonPressed)
                {
                    return;
                }
                buttonPressed = pressed;
            }
            Send("patientResponse|" + pressed);
        }

        private bool Hears(Channel channel)
        {
            var settings = channel.Settings;
            return settings.TryGetValue("toneSwitch", out string toneSwitch) && toneSwitch == "On"
                && settings.TryGetValue("speakerSide", out string side)
                && settings.TryGetValue("frequency", out string frequency)
                && settings.TryGetValue("outputLevel", out string level)
                && thresholds.TryGetValue((side, int.Parse(frequency)), out double threshold)
                && ParseLevel(level) >= threshold;
        }

        private static double ParseLevel(string level)
        {
            // The app writes the level in its own culture.
            return double.TryParse(level, NumberStyles.Float, CultureInfo.CurrentCulture, out double value)
                ? value
                : double.Parse(level.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        private void Send(string message)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            lock (sendLock)
            {
                if (outbound == null || !outbound.IsConnected)
                {
                    return;
                }
                try
                {
                    outbound.WriteByte((byte)(bytes.Length / 256));
                    outbound.WriteByte((byte)(bytes.Length & 255));
                    outbound.Write(bytes, 0, bytes.Length);
                    outbound.Flush();
                }
                catch (Exception)
                {
                    // The app went away.
                }
            }
        }

        private class Channel
        {
            public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        }
    }
}
