/*
 * Adapts a TeslaDevice to IDevice. In the constructor it subscribes to the device's events and
 * turns connection loss, patient button, signal-over-50-percent and room-sound events into state
 * on the wrapper, each followed by a call of the matching Action property. It exposes one channel
 * wrapper. Other calls pass straight to the device, and OutputLevelMode is mapped case by case.
 */
using CommonComunications;
using Seldavex.Hardware.TeslaAPI;
using Seldavex.Hardware.TeslaAPI.Events;
using System;
using System.Linq;
using System.Threading.Tasks;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.TeslaHardware
{
    /// <summary>
    /// Wraps a hardware TeslaDevice, forwarding its events through the plugin's Action callbacks.
    /// </summary>
    internal class TeslaDeviceWrapper : IDevice
    {
        #region IDisposable Support
        private bool disposedValue;
        #endregion
        /// <summary>
        /// Handlers are attached before any Action property can be assigned. Events arriving that
        /// early update state only, because the callbacks are still null.
        /// </summary>
        public TeslaDeviceWrapper(TeslaDevice teslaDevice)
        {
            this.TeslaDevice = teslaDevice;
            TeslaDevice.ConnectionLost += ConnectionLost;
            TeslaDevice.ErrorOccured += ErrorOccured;
            TeslaDevice.IsPatientButtonPressedChanged += PatintResponseEventRecieve;           
            TeslaDevice.Plus20dBChanged += TeslaDevice_Plus20dBChanged;
            TeslaDevice.RoomSoundUpdated += RoomMonitorHandler;
            TeslaDevice.IsSignalOver50PercentChanged += TeslaDevice_IsSignalOver50PercentChanged;
            
            // Only the first hardware channel is exposed, so the channel count is always 1
            // whatever the device has.
            this.Channels = new IDeviceChannel[] { new TeslaChannelWrapper(TeslaDevice.Channels[0]) };
            ProductName = TeslaDevice.ProductName;
            // Set last so ProductName is refreshed only if the device is already connected.
            IsConnected = teslaDevice.IsConnected;
        }

        /// <summary>
        /// Called only from the IsConnected setter, and only on a real change of value.
        /// </summary>
        public Action IsConnectedChanged { get; set; }
       
        public TeslaDevice TeslaDevice { get; }
        public Action IsPatientButtonPressedChanged { get; set; }
        public Action IsSignalOver50PercentChanged { get; set; }
        public Action RoomSoundUpdated { get; set; }
       
        public IDeviceChannel[] Channels { get; set; }
        public double RoomSound { get; private set; }
        public short? TotalRms { get; private set; }
        public EConnectionState ConnectionState 
        { 
            // For example, after ConnectionLost this reads Disconnected whatever a caller last
            // assigned.
            get => IsConnected? EConnectionState.Connected : EConnectionState.Disconnected;
            // Ignored; the state is always derived from IsConnected.
            set { }
        }

        private bool isConnected;
        public bool IsConnected {
            get => isConnected;
            set {
                // A repeated value returns early, so two ConnectionLost events in a row raise
                // IsConnectedChanged once.
                if (isConnected == value)
                {
                    return;
                }

                isConnected = value;
                // ProductName is read again on every change of connection state.
                this.ProductName = this.TeslaDevice.ProductName;
                IsConnectedChanged?.Invoke();
            }
        }

        /// <summary>
        /// Set from the device event, and the callback fires on every event even when the value is
        /// unchanged.
        /// </summary>
        public bool IsSignalOver50Percent { get; private set; }
        private bool isPatientButtonPressed;
        /// <summary>
        /// Replaced by a new array on each room-sound event, so copies handed out earlier keep
        /// their old values.
        /// </summary>
        private Tone[] noiseLevels;

        public string ProductName { get; private set; }

        /// <summary>
        /// Null until the first room-sound event has set noiseLevels; callers get a copy.
        /// </summary>
        public Tone[] NoiseLevels => noiseLevels?.ToArray();

        public int GetChannelsCount()
        {
            // Stays 1 after construction unless Channels is replaced through its setter.
            return this.Channels.Count();
        }

        public Task<int> GetChannelsCountAsync()
        {
            // Does the same count, but on a thread-pool thread.
            return Task.Run(() => { return this.Channels.Count(); });
        }

        public void SetMicEnable(bool isEnabled)
        {
            this.TeslaDevice.SetMicEnable(isEnabled);
        }

        public void SetMicGain(float gain)
        {
            this.TeslaDevice.SetMicGain(gain);
        }

        public void SetOutputLevelMode(OutputLevelMode outputLevelMode)
        {
            // Modes other than cdBHL and cdBSpl fall to default, and the device is not called.
            switch (outputLevelMode)
            {
                // Mapped case by case, so the result does not depend on the two enums having equal
                // numeric values.
                case OutputLevelMode.cdBHL:
                    this.TeslaDevice.SetOutputLevelMode(Seldavex.Hardware.TeslaAPI.Enums.OutputLevelMode.cdBHL);
                    break;

                case OutputLevelMode.cdBSpl:
                    this.TeslaDevice.SetOutputLevelMode(Seldavex.Hardware.TeslaAPI.Enums.OutputLevelMode.cdBSpl);
                    break;

                default:
                    break;
            }
        }

        private void ConnectionLost(object sender, EventArgs e)
        {
            // Goes through the setter, which re-reads ProductName and raises IsConnectedChanged if
            // the device was connected.
            IsConnected = false;
        }

        private void ErrorOccured(object sender, TeslaErrorEvantArgs e)
        {
        }


        

        private void PatintResponseEventRecieve(object sender, IsPatientButtonPressedEventArgs e)
        {
            this.IsPatientButtonPressed = e.IsPatientButtonPressed;
            // The setter already raises the event on a change, so a real change fires it twice and
            // a repeated value fires it once.
            this.IsPatientButtonPressedChanged?.Invoke();
        }

        public bool IsPatientButtonPressed
        {
            get => isPatientButtonPressed; set
            {
                // An unchanged value returns before the callback, so the setter itself fires only
                // on a change.
                if (value == isPatientButtonPressed)
                {
                    return;
                }
                this.isPatientButtonPressed = value;
                this.IsPatientButtonPressedChanged?.Invoke();
            }
        }

        private void RoomMonitorHandler(object sender, RoomSoundUpdatedEventArgs e)
        {
            // Each device entry becomes an Interfaces.Tone of its frequency and level. The array
            // is stored before RoomSoundUpdated fires, so a callback reading NoiseLevels sees the
            // new values.
            this.noiseLevels = e.NoiseLevels.Select(el => new Interfaces.Tone(el.Frequency, el.Level)).ToArray();
            this.RoomSoundUpdated?.Invoke();
        }

        private void TeslaDevice_IsSignalOver50PercentChanged(object sender, Signal50PercentChangedEventArgs e)
        {
            // State is set before the callback so a handler reading IsSignalOver50Percent gets the
            // new value.
            IsSignalOver50Percent = e.IsOver50Percent;
            IsSignalOver50PercentChanged?.Invoke();
        }

        private void TeslaDevice_Plus20dBChanged(object sender, Plus20dBEvantArgs e)
        {
        }

        public DateTime GetCalibrationDate()
        {
            return this.TeslaDevice.GetCalibrationDate();
        }

        public ulong GetSerialNo()
        {
            return this.TeslaDevice.GetSerialNo();
        }

       
    }
}
