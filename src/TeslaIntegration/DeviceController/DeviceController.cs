/*
 * Stands in for a device so several holders can share one physical device while only one drives
 * it. Reads and most events pass through to the wrapped device. Mic and level-mode settings, like
 * the channel settings in the DeviceChannelController wrappers, are cached and sent only while
 * HasControl is true. Control is requested through a callback from the creator, and gaining it
 * replays the cached state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommonComunications;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.DeviceController
{
    public class DeviceController : IDevice
    {
        /// <summary>
        /// Callback that decides whether this controller may take control; its result becomes
        /// HasControl.
        /// </summary>
        private readonly Func<bool> TryGetControl;
        private IDevice device;
        /// <summary>
        /// Kept so that the exact delegate added to IsConnectedChanged can later be removed; a new
        /// lambda would not match it.
        /// </summary>
        private Action handleConnection;
        private bool hasControl;
        private OutputLevelMode isHl;
        private bool micEnabled;

        public event EventHandler OnControlGained;

        public event EventHandler<ControlRequestEventArgs> OnControlRequestReceived;

        public IDeviceChannel[] Channels { get; private set; }

        public EConnectionState ConnectionState
        {
            get => throw new NotSupportedException();

            set => throw new NotSupportedException();
        }

        public bool HasControl
        {
            get => hasControl;
            // Setting true replays the cached mic, level-mode and channel state onto the device
            // and then raises OnControlGained. Setting false only clears the flag.
            internal set
            {
                hasControl = value;
                if (hasControl)
                {
                    SetupDevice(this);
                    OnControlGained?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsConnected => device.IsConnected;

        public Action IsConnectedChanged { get; set; }

        public bool IsPatientButtonPressed
        {
            get => device.IsPatientButtonPressed;

            set => device.IsPatientButtonPressed = value;
        }

        public Action IsPatientButtonPressedChanged
        {
            get => device.IsPatientButtonPressedChanged;

            set => device.IsPatientButtonPressedChanged = value;
        }

        public Action IsSignalOver50PercentChanged
        {
            get => device.IsSignalOver50PercentChanged;

            set => device.IsSignalOver50PercentChanged = value;
        }

        public Tone[] NoiseLevels => device.NoiseLevels;

        public string ProductName => device.ProductName;

        public Action RoomSoundUpdated
        {
            get => device.RoomSoundUpdated;

            set => device.RoomSoundUpdated = value;
        }

        public virtual DateTime GetCalibrationDate()
        {
            return device.GetCalibrationDate();
        }

        public int GetChannelsCount()
        {
            return device.GetChannelsCount();
        }

        public Task<int> GetChannelsCountAsync()
        {
            return device.GetChannelsCountAsync();
        }

        public ulong GetSerialNo()
        {
            return device.GetSerialNo();
        }

        public bool RequestControlIfNecessary()
        {
            if (!HasControl && IsConnected) HasControl = TryGetControl();
            return HasControl;
        }

        public void SetMicEnable(bool micEnabled)
        {
            this.micEnabled = micEnabled;
            if (HasControl) device.SetMicEnable(micEnabled);
        }

        public void SetOutputLevelMode(OutputLevelMode isHL)
        {
            this.isHl = isHL;
            if (HasControl) device.SetOutputLevelMode(isHL);
        }

        /// <summary>
        /// The device is swapped when the old one is connected with a different serial number, or
        /// when the two differ in connection state. Example: an old disconnected device and a new
        /// connected one cause a swap. Both connected with equal serials leaves everything
        /// unchanged and skips the callback.
        /// </summary>
        public void UpdateControllerAfterReconecting(IDevice connectedDevice, Action deviceControllerAvailable)
        {
            if (connectedDevice == null)
                throw new ArgumentNullException(nameof(connectedDevice));
            if (device.IsConnected && device.GetSerialNo() != connectedDevice.GetSerialNo()
                || device.IsConnected != connectedDevice.IsConnected)
            {
                // The handler leaves the old device before the swap and is added to the new one at
                // the end, so only the current device triggers HandleConnection.
                device.IsConnectedChanged -= handleConnection;
                device = connectedDevice;
                HandleConnection();
                // A controller that kept control replays its state to the new device. One without
                // control asks for it, which replays the state if control is granted.
                if (HasControl && IsConnected) SetupDevice(this);
                RequestControlIfNecessary();
                device.IsConnectedChanged += handleConnection;
                deviceControllerAvailable?.Invoke();
            }
        }

        internal DeviceController(Func<bool> controlRequested, IDevice device)
        {
            TryGetControl = controlRequested;
            this.device = device ?? throw new ArgumentNullException(nameof(device));
            HandleConnection();
            handleConnection = () => HandleConnection();
            device.IsConnectedChanged += handleConnection;
        }

        /// <summary>
        /// Any subscriber can refuse by setting RequestDenied; with no subscribers, control is
        /// given.
        /// </summary>
        internal bool CanGiveControl()
        {
            var ev = new ControlRequestEventArgs();
            OnControlRequestReceived?.Invoke(this, ev);
            return !ev.RequestDenied;
        }
        protected DeviceController()
        {
        }
        /// <summary>
        /// When connected, Channels is replaced by fresh wrappers whose caches start at defaults;
        /// when disconnected, the previous array is kept. IsConnectedChanged is raised in both
        /// cases.
        /// </summary>
        private void HandleConnection()
        {
            if (device.IsConnected)
            {
                var channels = new List<IDeviceChannel>();
                foreach (var channel in device.Channels)
                    channels.Add(new DeviceChannelController(this, channel));
                Channels = channels.ToArray();
            }

            IsConnectedChanged?.Invoke();
        }

        /// <summary>
        /// Called with this, so the length check skips the channel replay only while Channels is
        /// still null.
        /// </summary>
        private void SetupDevice(DeviceController state)
        {
            SetMicEnable(state.micEnabled);
            SetOutputLevelMode(state.isHl);
            if (state.Channels != null && state.Channels.Length == Channels.Length)
                for (var i = 0; i < Channels.Length; i++)
                    (Channels[i] as DeviceChannelController).SetupChannel(Channels[i]);
        }
    }
}
