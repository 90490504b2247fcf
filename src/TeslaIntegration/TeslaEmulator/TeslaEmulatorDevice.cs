/*
 * Emulates a device over a two-way pipe: commands and requests go out as text messages through a
 * controller, and incoming traffic arrives through OnMessageReceived and OnConnectionStateChanged,
 * which the controller receives as callbacks. Device-level requests use -1 as the channel index,
 * while each channel object uses its own index over the same controller. A Connected event
 * rebuilds two fresh channels and sets IsConnected. Patient-button and microphone messages update
 * state and raise the matching Action callbacks. The calibration date and serial number are
 * requested until one read succeeds and are then served from cache.
 */
using CommonComunications;
using PipeComunication;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.TeslaEmulator
{
    public class TeslaEmulatorDevice : IDevice
    {

        /// <summary>
        /// Fixed channel count used by ConnectToChannels; the count reported by GetChannelsCount
        /// does not change it.
        /// </summary>
        private const int channelsCount = 2;

        public int ChannelsCount;

        /// <summary>
        /// True once an array with at least one channel exists; a disconnection does not reset it.
        /// </summary>
        private bool ChannelsConnected => this.channels != null && channels.Length > 0;
        private TwoWayPipeComunicationControler twoWayPipeComunicationControler;
        private bool isConnected;
        private IDeviceChannel[] channels;

        private bool isPatientButtonPressed;
        /// <summary>
        /// Both caches stay null while requests fail, so each call asks again until a reply parses.
        /// </summary>
        private ulong? serialNo;
        private DateTime? calibrationDateTime;

        public TeslaEmulatorDevice()
        {
            // The callbacks are registered here, but the pipes are started only by
            // ConnectToDevice.
            twoWayPipeComunicationControler = new TwoWayPipeComunicationControler("na1", "na2", OnMessageReceived, OnConnectionStateChanged);
        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            // Other event argument types are ignored.
            if (e is ConnectionStateChangedEventArgs cce)
            {
                switch (cce.connectionState)
                {
                    // Channels are rebuilt, which also sets IsConnected.
                    case EConnectionState.Connected:
                        ConnectToChannels(); break;

                    case EConnectionState.Disconnected:
                        // Channels are kept, so the Channels getter does not rebuild them until
                        // the pipes are connected again.
                        IsConnected = false;
                        break;

                    default: break;
                }
            }
        }

        public bool IsConnected
        {
            get => isConnected;
            set
            {
                // Listeners are notified only on a real change, so repeated Connected events
                // without a Disconnected in between raise IsConnectedChanged once.
                if (isConnected == value)
                {
                    return;
                }

                isConnected = value;
                IsConnectedChanged?.Invoke();
            }
        }
        public EConnectionState ConnectionState { get; set; }

        public Action IsConnectedChanged { get;set; }

        private void OnMessageReceived(string message)
        {
            // Incoming messages must be key|value with exactly two parts; anything else is
            // dropped.
            var parts = message.Split("|".ToCharArray());
            if (parts.Length != 2)
            {
                return;
            }
            switch (parts[0])
            {
                case "patientResponse":
                    // bool.Parse accepts "true" or "false" in any letter case and throws on other
                    // text.
                    IsPatientButtonPressed = bool.Parse(parts[1]);
                    break;
                case "microphonInputValue":
                    // Commas become dots before an invariant parse, so "42,5" and "42.5" both give
                    // 42.5; if the parse fails, NoiseLevels keeps its old value and no event
                    // fires.
                    if (double.TryParse(parts[1].Replace(",","."), NumberStyles.Float, CultureInfo.InvariantCulture, out double level))
                    {
                        // The single reading is stored as one Tone at 1000, replacing the whole
                        // array.
                        NoiseLevels = new[] { new Tone(1000, level) };
                        RoomSoundUpdated?.Invoke();
                    }
                    break;
            }

        }

        public IDeviceChannel[] Channels
        {
            get
            {
                // Reading Channels before any channels exist builds them, which also sets
                // IsConnected to true.
                if (!ChannelsConnected)
                {
                    ConnectToChannels();
                }

                return channels;
            }
            private set => channels = value;
        }

        public void ConnectToDevice()
        {
           // Once the pipes are started, a Connected state reported to OnConnectionStateChanged
           // builds the channels.
           this.twoWayPipeComunicationControler.Start();
        }

        public DateTime GetCalibrationDate()
        {
            // A cached date is returned without another request.
            if (calibrationDateTime.HasValue)
            {
                return calibrationDateTime.Value;
            }
            // The reply must match "dd MM yyyy" exactly: a two-digit day, a two-digit month and a
            // four-digit year, separated by single spaces.
            if (DateTime.TryParseExact(twoWayPipeComunicationControler.EnqueueMessageWaitForResponse("-1|request|calibrationDate"), "dd MM yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
            {
                calibrationDateTime = result;
                return result;
            }
            else
            {
                // A failed parse returns today's date and caches nothing, so the next call repeats
                // the request.
                return DateTime.Today;
            }
        }

        public int GetChannelsCount()
        {
            // Not cached: each call sends a new request, and a reply that does not parse gives 0.
            if (int.TryParse(twoWayPipeComunicationControler.EnqueueMessageWaitForResponse("-1|request|channelsCount"), out int result))
            {
                return result;
            }
            return 0;
        }

        public async Task<int> GetChannelsCountAsync()
        {
            // Same request and fallback as GetChannelsCount, but it awaits the reply instead of
            // blocking.
            if (int.TryParse(await twoWayPipeComunicationControler.EnqueueMessageWaitForResponseAsync("-1|request|channelsCount"), out int result))
            {
                return result;
            }
            return 0;
        }

        public ulong GetSerialNo()
        {
            if (serialNo.HasValue)
            {
                return serialNo.Value;
            }
            if (ulong.TryParse(twoWayPipeComunicationControler.EnqueueMessageWaitForResponse("-1|request|serialNumber"), out ulong result))
            {
                serialNo = result;
                return result;
            }
            // ulong.MaxValue marks a failed read and is not cached.
            return ulong.MaxValue;
        }

        public bool IsPatientButtonPressed
        {
            get => isPatientButtonPressed; set
            {
                // The callback fires only when the pressed state actually changes.
                if (value != isPatientButtonPressed)
                { 
                    this.isPatientButtonPressed = value;
                    this.IsPatientButtonPressedChanged?.Invoke();
                }
            }
        }
        public Action IsPatientButtonPressedChanged { get; set; }
        public Action IsSignalOver50PercentChanged { get; set; }
        public Tone[] NoiseLevels { get; private set; }


        public string ProductName => "modelOne";

        public Action RoomSoundUpdated { get; set; }

        public void SetMicEnable(bool value)
        {
            string message = "-1|microphonEnable|" + (value ? "true" : "false");
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetOutputLevelMode(OutputLevelMode isHL)
        {
            // Unlike the channel messages, the enum goes out as its integer value, not its name.
            string message = "-1|outputLevelMode|" + ((int)isHL).ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        private void ConnectToChannels()
        {
            int idx = 0;
            // Each call replaces the array with two new channel objects indexed 0 and 1, so
            // objects handed out earlier are no longer returned by Channels, and the new ones send
            // the stimuli type again on their first PlayTone.
            channels = new TeslaEmulatorChannel[channelsCount];
            for (int i = 0; i < channelsCount; i++)
            {
                channels[idx] = new TeslaEmulatorChannel(this.twoWayPipeComunicationControler, i);
                idx++;
            }

            // ChannelsConnected is true at this point, so this raises IsConnectedChanged if the
            // device was marked disconnected.
            this.IsConnected = ChannelsConnected;
        }

    }
}
