/*
 * Entry point for reaching a device. The constructor prepares one CommunicationHelper over a CDC
 * link, and FindDevices lists the device ids that link reports. ConnectToDevice opens one of those
 * ids, asks how many channels the device has, and wraps the shared helper in a TeslaDevice and its
 * TeslaChannel objects. Every object returned uses that single helper, so disposing the connector
 * disconnects and disposes the helper beneath all of them.
 */
using SELDAVEX.Common.CDCCommunication;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Hardware.TeslaAPI.Enums;
using Seldavex.Hardware.TeslaAPI.Events;
using IA.Common.CommunicationTools;
using IA.Common.StandardCommunication;
using System;
using System.Linq;

namespace Seldavex.Hardware.TeslaAPI
{
    public class TeslaConnector : IDisposable
    {
        private CommunicationHelper communicationHelper;
        private bool disposedValue;

        public TeslaConnector()
        {
            // TimeoutHandler answers true for every call it receives.
            var communication = new CdcStandardCommunication((int)new ProductIdHandler(53249))
            {
                TimeoutHandler = _ => true
            };

            communicationHelper = new CommunicationHelper()
            {
                Communication = communication,
                EventBit = 0,
            };
        }

        public TeslaDevice ConnectToDevice(long deviceId)
        {
            communicationHelper.Connect(deviceId);
            if (communicationHelper.IsConnected)
            {
                Parameters parameters = new Parameters();
                // The count arrives as one byte, so there are at most 255 channels; a count of
                // zero yields a device with an empty Channels array.
                communicationHelper.SendCommand(Command.GetNumberOfChannels, ref parameters);
                int numberOfChannels = parameters.ReadByte();

                var channels = new System.Collections.Generic.List<TeslaChannel>();
                for (ushort i = 0; i < numberOfChannels; i++)
                {
                    // Channel indexes run from 0 to count-1, and each becomes the bit mask in that
                    // channel's requests.
                    channels.Add(new TeslaChannel(communicationHelper, i));
                }

                return new TeslaDevice(communicationHelper, channels.ToArray());
            }
            // Null means Connect did not leave the helper connected, so callers must check before
            // using the result.
            return null;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        public long[] FindDevices()
        {
            return communicationHelper.Communication.FindDevices().ToArray();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (communicationHelper.IsConnected)
                    {
                        Parameters parameters = new Parameters();
                        // Before disconnecting, this switches the microphone off using the same
                        // one-byte format as TeslaDevice.SetMicEnable(false).
                        parameters.Write((byte)0);
                        communicationHelper.SendCommand(Command.SetMicEnable, parameters);
                        communicationHelper.Communication.Disconnect();
                    }
                    communicationHelper.Dispose();
                }
                // The flag is set even when disposing is false, so any later call does nothing.
                disposedValue = true;
            }
        }
    }
}
