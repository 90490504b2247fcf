/*
 * Sends commands for one output channel of the device through the CommunicationHelper it shares
 * with TeslaDevice. Every request begins with a 16-bit mask that has only this channel's bit set,
 * followed by the command's own fields in a fixed order. Getters then read the reply fields from
 * the same Parameters object, in the order the device sends them. SetOutputLevel and
 * GetOutputLevel both read back an output level mode byte into LastReadedOutputLevelMode, so that
 * property reflects whichever of the two ran last. Nothing here checks connection state or
 * argument ranges before sending.
 */
using Seldavex.Hardware.TeslaAPI.Enums;
using IA.Common.CommunicationTools;
using IA.Common.StandardCommunication;
using System.Collections.Generic;
using System.Linq;

namespace Seldavex.Hardware.TeslaAPI
{
    public class TeslaChannel
    {
        private CommunicationHelper communicationHelper;

        public TeslaChannel(CommunicationHelper communicationHelper, ushort channelIndex)
        {
            this.communicationHelper = communicationHelper;
            this.channelIndex = channelIndex;
        }

        /// <summary>
        /// This is fixed at construction; ConnectToDevice assigns indexes 0 to count-1.
        /// </summary>
        private ushort channelIndex { get; }

        public float GetOutputLevel()
        {
            Parameters parameters = new Parameters();
            // Channel mask: index 0 gives 0x0001 and index 3 gives 0x0008. An index of 16 or more
            // shifts past 16 bits, and the ushort cast leaves 0.
            parameters.Write((ushort)(1 << channelIndex));

            communicationHelper.SendCommand(Command.GetOutputLevel, parameters);

            // The reply is a float level followed by a mode byte; reading them in another order
            // would misread both.
            float result = parameters.ReadSingle();
            LastReadedOutputLevelMode = (OutputLevelMode)parameters.ReadByte();
            return result;
        }

        public void SetOutputFrequency(int freq)
        {
            Parameters parameters = new Parameters();
            parameters.Write((ushort)(1 << channelIndex));
            // The frequency is narrowed to 16 bits, so the value sent matches freq only for 0 to
            // 65535.
            parameters.Write((ushort)freq);
            communicationHelper.SendCommand(Command.SetOutputFrequency, ref parameters);
        }

        public ToneSound[] GetMax()
        {
            Parameters response = new Parameters();
            response.Write((ushort)(1 << channelIndex));
            communicationHelper.SendCommand(Command.GetMax, ref response);
            // Collection initializer elements are evaluated in order, so the eleven reply bytes
            // map to frequencies 125 through 8000 in the sequence the device sends them.
            return new List<ToneSound>()
            {
                new ToneSound(125, response.ReadByte()),
                new ToneSound(250, response.ReadByte()),
                new ToneSound(500, response.ReadByte()),
                new ToneSound(750, response.ReadByte()),
                new ToneSound(1000, response.ReadByte()),
                new ToneSound(1500, response.ReadByte()),
                new ToneSound(2000, response.ReadByte()),
                new ToneSound(3000, response.ReadByte()),
                new ToneSound(4000, response.ReadByte()),
                new ToneSound(6000, response.ReadByte()),
                new ToneSound(8000, response.ReadByte())
            }.ToArray();
        }

        public void SetOutputSpeaker(Speaker speaker)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            // Speaker values are translated to Outputs. A value other than Left, None or Right
            // adds no output field, so only the mask is sent.
            switch (speaker)
            {
                case Speaker.Left:
                    request.Write(Outputs.AC1_Left);
                    break;
                case Speaker.None:
                    request.Write(Outputs.None);
                    break;
                case Speaker.Right:
                    request.Write(Outputs.AC1_Right);
                    break;
            }

            communicationHelper.SendCommand(Command.SetOutput, ref request);
        }

        public void SetSignal(StimuliType stimuliType)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            // The stimulus is sent as a 16-bit value.
            request.Write((ushort)stimuliType);

            communicationHelper.SendCommand(Command.SetSignal, ref request);
        }

        public void SetToneSwitch(ToneSwitch toneSwitch)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            // This is sent as one byte; for example, TONE_SW_MUTE goes out as 2.
            request.Write((byte)toneSwitch);
            communicationHelper.SendCommand(Command.SetToneSwitch, ref request);
        }

        public void SetToneSwitchRiseFallTime(ushort time)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            request.Write(time);

            communicationHelper.SendCommand(Command.SetToneSwitchRiseFallTime, ref request);
        }

        public void SetupWarble(float warbleFrequency, ushort warbleIntensity, WarbleType warbleType)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            // The cast drops the fraction of the warble frequency, so 4.7 is sent as 4.
            request.Write((ushort)warbleFrequency);
            request.Write(warbleIntensity);
            request.Write((ushort)warbleType);

            communicationHelper.SendCommand(Command.SetupWarble, ref request);
        }

        public void SetOutputLevel(float vol)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            request.Write((float)vol);

            communicationHelper.SendCommand(Command.SetOutputLevel, ref request);

            // The reply to a level change also carries a mode byte, which updates the same
            // property that GetOutputLevel sets.
            LastReadedOutputLevelMode = (OutputLevelMode)request.ReadByte();
        }

        /// <summary>
        /// This stays cdBSpl, the default 0, until one of the two level calls has run.
        /// </summary>
        public OutputLevelMode LastReadedOutputLevelMode { get; private set; }

        public void SetToneSwitchMode(bool isInverse, ToneSwitchType switchType)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            // Two bytes follow the mask: the manual or reverse flag first, then the ToneSwitchType
            // value.
            request.Write((byte)(isInverse ? ToneSwitchMode.TONE_REV : ToneSwitchMode.TONE_MAN));
            request.Write((byte)switchType);
            communicationHelper.SendCommand(Command.SetToneSwitchMode, ref request);
        }

        public void SetPulseOnOffTime(ushort pulseOnTimeSent, ushort pulseOffTimeSent)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            // The on time comes before the off time in the request.
            request.Write(pulseOnTimeSent);
            request.Write(pulseOffTimeSent);
            communicationHelper.SendCommand(Command.SetPulseOnOffTime, ref request);
        }

        public void SetSinglePulseTime(ushort singlePusleTime)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            request.Write(singlePusleTime);
            communicationHelper.SendCommand(Command.SetSinglePulseTime, ref request);
        }

        public ushort GetPulseDelayTime()
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            communicationHelper.SendCommand(Command.GetPulseDelayTime, ref request);
            // The reply carries one 16-bit delay value.
            return request.ReadUInt16();
        }

        public void SetPulseDelayTime(ushort value)
        {
            Parameters request = new Parameters();
            request.Write((ushort)(1 << channelIndex));
            request.Write(value);
            communicationHelper.SendCommand(Command.SetPulseDelayTime, ref request);
        }
    }
}
