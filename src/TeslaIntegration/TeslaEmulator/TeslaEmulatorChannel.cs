/*
 * Drives one channel of an emulated device by turning each call into a text message of the form
 * channelIndex|key|value and handing it to a shared pipe controller. Setters send with
 * EnqueueMessage and expect no reply. GetMax, GetOutputLevel and GetPulseDelayTime send with
 * EnqueueMessageWaitForResponse and parse the reply text. All channels of a device share the same
 * controller and differ only by ChannelIndex. PlayTone combines several setters: it sends the
 * stimuli type once per channel object, then speaker, level and frequency, and switches the tone
 * on last.
 */
using PipeComunication;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.TeslaEmulator
{
    public class TeslaEmulatorChannel :IDeviceChannel
    {
        /// <summary>
        /// Shared with the device and its other channels; this class never starts or stops it.
        /// </summary>
        private TwoWayPipeComunicationControler twoWayPipeComunicationControler;
        public TeslaEmulatorChannel(TwoWayPipeComunicationControler twoWayPipeComunicationControler, int channelIndex)
        {
            this.twoWayPipeComunicationControler = twoWayPipeComunicationControler;
            this.ChannelIndex = channelIndex;
        }

        public Tone[] GetMax()
        {
            // For channel 0 the request text is "0|request|maxVolumes"; the reply is expected as
            // comma-separated numbers.
            string message = ChannelIndex + "|request|maxVolumes";
            var answere = twoWayPipeComunicationControler.EnqueueMessageWaitForResponse(message);
            // The reply needs at least one value per entry in Utilities.Frequencies, in the same
            // order; extra values are ignored, and each value goes through double.Parse under the
            // current culture.
            var valuesSent = answere.Split(",".ToCharArray());
            var result = new Tone[Utilities.Frequencies.Count];
            for (int i = 0; i < result.Length; i++)
            {
                // Example: a reply starting "60,65" gives Tone(125, 60) and then Tone(250, 65).
                result[i] = new Tone(Utilities.Frequencies[i], double.Parse(valuesSent[i]));
            }

            return result;
        }

        public float GetOutputLevel()
        {
            string message = ChannelIndex + "|request|outputLevel";
            // The whole reply must be a valid float, since float.Parse throws on any other text.
            return float.Parse(twoWayPipeComunicationControler.EnqueueMessageWaitForResponse(message));
        }

        public ushort GetPulseDelayTime()
        {
            string message = ChannelIndex + "|request|pulseDelayTime";
            // ushort.Parse throws on non-numeric text or values outside 0 to 65535.
            return ushort.Parse(twoWayPipeComunicationControler.EnqueueMessageWaitForResponse(message));
        }

        public void PlayTone(int targetFrequency, float currentSoundLevel, SpeakerSide speakerSide)
        {
            // The stimuli type is sent only on the first PlayTone of this channel object.
            if (!isToneSetup)
            {
                this.SetupTone();
            }

            // The tone is switched on only after the speaker, level and frequency messages are
            // queued, so they come before the switch-on in the queue.
            this.SetOutputSpeaker(speakerSide);
            this.SetOutputLevel(currentSoundLevel);
            this.SetFrequency(targetFrequency);
            this.SetToneSwitch(true);
        }

        public void SetFrequency(int freq)
        {
            // Example: channel 1 with freq 1000 sends "1|frequency|1000".
            string message = ChannelIndex + "|frequency|" + freq;
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetIsInverseMode(bool isInverse)
        {
            string message = ChannelIndex + "|inverseMode|" + (isInverse ? "Inverse" : "Normal");
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetOutputLevel(float vol)
        {
            // The float is converted with the current culture, so the decimal separator in the
            // message can be a comma.
            string message = ChannelIndex + "|outputLevel|" + vol;
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetOutputSpeaker(SpeakerSide speaker)
        {
            // Enum values go out by name through ToString, as in SetSignal, SetToneSwitchType and
            // SetupWarble.
            string message = ChannelIndex + "|speakerSide|" + speaker.ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetPulseDelayTime(ushort value)
        {
            string message = ChannelIndex + "|pulseDelayTime|" + value.ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetPulseOnOffTime(ushort pulseOnTimeSent, ushort pulseOffTimeSent)
        {
            // Two separate messages are queued, the on-time first.
            string message = ChannelIndex + "|pulseOnTime|" + pulseOnTimeSent;
            twoWayPipeComunicationControler.EnqueueMessage(message);
            message = ChannelIndex + "|pulseOffTime|" + pulseOffTimeSent;
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetSignal(StimuliType stimuliTypeSent)
        {
            string message = ChannelIndex + "|stimuliType|" + stimuliTypeSent.ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetSinglePulseTime(ushort singlePusleTime)
        {
            string message = ChannelIndex + "|singlePusleTime|" + singlePusleTime;
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetToneSwitch(bool switchOn)
        {
            string message = ChannelIndex + "|toneSwitch|" + (switchOn ? "On" : "Off");
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetToneSwitchRiseFallTime(ushort value)
        {
            string message = ChannelIndex + "|toneSwitchRiseFallTime|" + value.ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetToneSwitchType(ToneSwitchType switchType)
        {
            string message = ChannelIndex + "|toneSwitchType|" + switchType.ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void SetupWarble(float warbleFrequencySent, ushort warbleIntensitySent, WarbleType warbleTypeSent)
        {
            // Three messages are queued in the order frequency, intensity, type; the float
            // frequency follows the current culture's number format.
            string message = ChannelIndex + "|warbleFrequency|" + warbleFrequencySent.ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
            message = ChannelIndex + "|warbleIntensity|" + warbleIntensitySent.ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
            message = ChannelIndex + "|warbleType|" + warbleTypeSent.ToString();
            twoWayPipeComunicationControler.EnqueueMessage(message);
        }

        public void StopTone()
        {
            // Only the switch-off message is sent; frequency, level and the other settings stay as
            // last sent.
            this.SetToneSwitch(false);
        }

        public int ChannelIndex { get; set; }

        /// <summary>
        /// Set once by SetupTone and never cleared, so it lasts as long as this channel object;
        /// channels rebuilt by the device start with it false.
        /// </summary>
        private bool isToneSetup = false;
        private void SetupTone()
        {
            this.SetSignal(StimuliType.PureTone);
            isToneSetup = true;
        }
    }
}
