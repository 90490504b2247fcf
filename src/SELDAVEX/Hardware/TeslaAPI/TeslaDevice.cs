/*
 * Represents one connected device over the helper it shares with its channels. The constructor
 * subscribes to the helper's connection-lost and disconnect notifications and registers one
 * handler per device event code. Each handler parses the pushed parameters, updates a cached
 * property and raises the matching event. The public methods send device-wide commands that carry
 * no channel mask. IsConnected starts true, so the device is meant to be built after the helper
 * has connected.
 */
using Seldavex.Hardware.TeslaAPI.Enums;
using Seldavex.Hardware.TeslaAPI.Events;
using IA.Common.CommunicationTools;
using IA.Common.StandardCommunication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Seldavex.Hardware.TeslaAPI
{
    public class TeslaDevice
    {
        private CommunicationHelper communicationHelper;
        private bool disposedValue;
        /// <summary>
        /// This holds the latest room levels from RoomMonitorHandler and stays null until the first
        /// such event.
        /// </summary>
        private ToneSound[] noiseLevels;

        public TeslaDevice(CommunicationHelper communicationHelper, TeslaChannel[] channels)
        {
            Channels = channels;
            this.communicationHelper = communicationHelper;

            // Both notifications lead to the same handler, so ConnectionLost fires for a requested
            // disconnect as well as for an unexpected loss.
            communicationHelper.ConnectionLost += ConnectionLostHandler;
            communicationHelper.Disconnected += ConnectionLostHandler;

            communicationHelper.SetEventReceiver(Event.PatientResponse, PatintResponseHandler);
            communicationHelper.SetEventReceiver(Event.Signal50Percent, Signal50PercentHandler);
            communicationHelper.SetEventReceiver(Event.Plus20dB, Plus20dBHandler);
            communicationHelper.SetEventReceiver(Event.SoundRoomMonitor, RoomMonitorHandler);
            communicationHelper.SetEventReceiver(Event.Error, ErrorHandler);

            ProductName = communicationHelper.Communication.ProductInformation.Product;
            // This is set without checking the helper; ConnectToDevice constructs a device only
            // after the helper reported IsConnected as true.
            IsConnected = true;
        }

        public string ProductName { get; }
        public event EventHandler ConnectionLost;
        public event EventHandler<TeslaErrorEvantArgs> ErrorOccured;
        public event EventHandler<IsPatientButtonPressedEventArgs> IsPatientButtonPressedChanged;
        public event EventHandler<Signal50PercentChangedEventArgs> IsSignalOver50PercentChanged;
        public event EventHandler<Plus20dBEvantArgs> Plus20dBChanged;
        public event EventHandler<RoomSoundUpdatedEventArgs> RoomSoundUpdated;

        public TeslaChannel[] Channels { get; }

        public bool IsConnected { get; private set; }

        public bool IsPatientButtonPressed { get; private set; }

        /// <summary>
        /// This is null until the first Plus20dB event arrives; IsSignalOver50Percent and TotalRms
        /// likewise stay null until their events.
        /// </summary>
        public bool? IsPlus20dBActive { get; private set; }

        public bool? IsSignalOver50Percent { get; private set; }

        public ToneSound[] NoiseLevels
        {
            get
            {
                // ToArray returns a new array on each call, so callers cannot alter the cached
                // levels.
                return noiseLevels?.ToArray();
            }
        }

        public short? TotalRms { get; private set; }

        public void SetMicEnable(bool isEnabled)
        {
            Parameters parameters = new Parameters();
            parameters.Write((byte)(isEnabled ? 1 : 0));
            communicationHelper.SendCommand(Command.SetMicEnable, ref parameters);
        }

        public void SetMicGain(float gain)
        {
            Parameters parameters = new Parameters();
            parameters.Write(gain);
            communicationHelper.SendCommand(Command.SetMicGain, ref parameters);
        }

        public void SetOutputLevelMode(OutputLevelMode mode)
        {
            Parameters parameters = new Parameters();
            // This applies to the device as a whole, and later SetOutputLevel and GetOutputLevel
            // calls on each channel read a mode byte back.
            parameters.Write((byte)mode);
            communicationHelper.SendCommand(Command.SetOutputLevelMode, ref parameters);
        }

        private void ConnectionLostHandler()
        {
            IsConnected = false;
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        private void ErrorHandler(ushort command, Parameters parameters, Stream data, int dataLength)
        {
            // The error is one byte, and values outside the Error members pass through as plain
            // numbers.
            Error error = (Error)parameters.ReadByte();
            ErrorOccured?.Invoke(this, new TeslaErrorEvantArgs(error));
        }

        /// <summary>
        /// This reads two 32-bit integers from the GetCalibration response and returns the second
        /// one.
        /// </summary>
        public int GetSerialNoBeep()
        {
            Parameters response = communicationHelper.SendCommand(Command.GetCalibration);
            int tesa111xSerial = response.ReadInt32();
            return response.ReadInt32();
        }

        public ulong GetSerialNo()
        {
            return communicationHelper.SendCommand(Command.GetSerial).ReadUInt64();
        }

        public DateTime GetCalibrationDate()
        {
            Parameters response = communicationHelper.SendCommand(Command.GetCalibration);
            int day = response.ReadByte();
            int month = response.ReadByte();
            int year = response.ReadInt16();
            // If any part is zero, the method returns default(DateTime) instead of throwing. Other
            // impossible dates, such as month 13, still make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            if (day == 0 || month == 0 || year == 0)
            {
                return new DateTime();
            }

            return new DateTime(year, month, day);
        }

        private void PatintResponseHandler(ushort command, Parameters parameters, Stream data, int dataLength)
        {
            // A status byte of 2 or more counts as pressed, while 1 counts as released. The event
            // fires only when the new state differs from the cached one.
            bool isPressed = (parameters.Read<byte>() >= 2);
            if (isPressed == IsPatientButtonPressed)
            {
                return;
            }

            IsPatientButtonPressed = isPressed;
            IsPatientButtonPressedChanged?.Invoke(this, new IsPatientButtonPressedEventArgs(IsPatientButtonPressed));
        }

        private void Plus20dBHandler(ushort command, Parameters parameters, Stream data, int dataLength)
        {
            // Unlike the patient handler, this raises Plus20dBChanged on every event, even when
            // the value repeats.
            IsPlus20dBActive = parameters.ReadByte() >= 1;
            Plus20dBChanged?.Invoke(this, new Plus20dBEvantArgs(IsPlus20dBActive.Value));
        }

        private void RoomMonitorHandler(ushort command, Parameters parameters, Stream data, int dataLength)
        {
            List<ToneSound> receiveTones = new List<ToneSound>();

            // Each level is an int16 divided by 100 with integer division, so 4567 becomes 45 and
            // -4567 becomes -45. The reads must follow the device's field order.
            receiveTones.Add(new ToneSound(125, (parameters.ReadInt16() / 100)));
            receiveTones.Add(new ToneSound(250, (parameters.ReadInt16() / 100)));
            receiveTones.Add(new ToneSound(500, (parameters.ReadInt16() / 100)));
            receiveTones.Add(new ToneSound(1000, (parameters.ReadInt16() / 100)));
            receiveTones.Add(new ToneSound(2000, (parameters.ReadInt16() / 100)));
            receiveTones.Add(new ToneSound(4000, (parameters.ReadInt16() / 100)));
            receiveTones.Add(new ToneSound(8000, (parameters.ReadInt16() / 100)));

            // The eighth int16 is stored as it arrives, without the division by 100.
            TotalRms = parameters.ReadInt16();

            // The cache is replaced before the event is raised, so handlers that read NoiseLevels
            // see the new values.
            noiseLevels = receiveTones.ToArray();
            RoomSoundUpdated?.Invoke(this, new RoomSoundUpdatedEventArgs(noiseLevels));
        }

        private void Signal50PercentHandler(ushort command, Parameters parameters, Stream data, int dataLength)
        {
            // A byte of 1 or more means over 50 percent, and the event is raised on every message,
            // even when the value repeats.
            IsSignalOver50Percent = parameters.ReadByte() >= 1;
            IsSignalOver50PercentChanged?.Invoke(this, new Signal50PercentChangedEventArgs(IsSignalOver50Percent.Value));
        }
    }
}
