/*
 * Event-argument classes that TeslaDevice raises when the device pushes a state change or an
 * error. Each constructor stores one value behind a get-only property, except the room-sound
 * levels, which sit in a public field.
 */
using Seldavex.Hardware.TeslaAPI.Enums;
using System;

namespace Seldavex.Hardware.TeslaAPI.Events
{
    public class Signal50PercentChangedEventArgs : EventArgs
    {
        public Signal50PercentChangedEventArgs(bool isOver50Percent)
        {
            IsOver50Percent = isOver50Percent;
        }

        public bool IsOver50Percent { get; }
    }

    public class RoomSoundUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// RoomMonitorHandler fills this with seven levels, ordered from 125 up to 8000.
        /// </summary>
        public ToneSound[] NoiseLevels;

        public RoomSoundUpdatedEventArgs(ToneSound[] noiseLevels)
        {
            NoiseLevels = noiseLevels;
        }
    }

    public class Plus20dBEvantArgs : EventArgs
    {
        public Plus20dBEvantArgs(bool status)
        {
            IsPlus20dBActive = status;
        }

        public bool IsPlus20dBActive { get; }
    }

    public class IsPatientButtonPressedEventArgs : EventArgs
    {
        public IsPatientButtonPressedEventArgs(bool isPressed)
        {
            IsPatientButtonPressed = isPressed;
        }

        public bool IsPatientButtonPressed { get; }
    }

    public class IsConnetectedChangedEventArgs : EventArgs
    {
        public IsConnetectedChangedEventArgs(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; }
    }

    /// <summary>
    /// This carries the Error decoded from the byte in the device's error event.
    /// </summary>
    public class TeslaErrorEvantArgs : EventArgs
    {
        public TeslaErrorEvantArgs(Error error)
        {
            ErrorCode = error;
        }

        public Error ErrorCode { get; }
    }
}
