/*
 * Adapts one hardware TeslaChannel to the plugin's IDeviceChannel, so callers never handle the
 * API's types. Most members forward their arguments unchanged; the rest turn local enums into API
 * enums by name, and values not listed make no call. State is shared between calls in two ways:
 * the inverse flag and switch type are kept locally and always sent together through
 * SetToneSwitchMode, and a flag makes PlayTone select the pure-tone signal only on its first call.
 * PlayTone sets speaker, level and frequency and then turns the tone switch on, while StopTone
 * only turns it off.
 */
using Seldavex.Hardware.TeslaAPI;
using System.Linq;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.TeslaHardware
{
    /// <summary>
    /// Maps the plugin's channel interface onto a hardware TeslaChannel, turning local enums into
    /// the API's enums.
    /// </summary>
    internal class TeslaChannelWrapper : IDeviceChannel
    {
        /// <summary>
        /// The channel is stored as given with no null check, so a null argument only shows up when
        /// the first method call dereferences it.
        /// </summary>
        public TeslaChannelWrapper(TeslaChannel targetChannel)
        {
            this.TargetChannel = targetChannel;
        }
        /// <summary>
        /// Read-only after construction, so one wrapper drives the same hardware channel for its
        /// whole life.
        /// </summary>
        private TeslaChannel TargetChannel { get; }

        public Tone[] GetMax()
        {
            // Copies each API entry's Frequency and Level into a new local Tone in the same order;
            // an empty result from the channel gives an empty array.
            return this.TargetChannel.GetMax().Select(e=>new Tone(e.Frequency,e.Level)).ToArray();
        }

        public float GetOutputLevel()
        {
            // The channel's value is returned as it is, with no unit conversion in the wrapper.
            return this.TargetChannel.GetOutputLevel();
        }

        public void SetFrequency(int freq)
        {
            // The value is passed unchecked; the wrapper adds no range limit of its own.
            this.TargetChannel.SetOutputFrequency(freq);
        }

        /// <summary>
        /// Tone switch mode needs inverse flag and switch type in one call, so both are kept here
        /// and sent together.
        /// </summary>
        bool isInverse = false;
        public void SetIsInverseMode(bool isInverse)
        {
            // Stored before sending, so a later SetToneSwitchType call resends this flag with its
            // new type.
            this.isInverse = isInverse;
            // Uses the last stored switch type; before any SetToneSwitchType call it is the enum's
            // default value.
            this.TargetChannel.SetToneSwitchMode(isInverse, toneSwitchType);
        }

        public void SetOutputLevel(float vol)
        {
            this.TargetChannel.SetOutputLevel(vol);
        }

        /// <summary>
        /// PlayTone also calls this, so an unmapped speaker value there leaves the previously
        /// selected speaker active while the tone still starts.
        /// </summary>
        public void SetOutputSpeaker(SpeakerSide speaker)
        {
            // Each local speaker value is mapped by name; values not listed send nothing to the
            // device.
            switch (speaker)
            {
                case SpeakerSide.Left:
                    TargetChannel.SetOutputSpeaker(Seldavex.Hardware.TeslaAPI.Enums.Speaker.Left);
                    break;
                case SpeakerSide.None:
                    TargetChannel.SetOutputSpeaker(Seldavex.Hardware.TeslaAPI.Enums.Speaker.None);
                    break;
                case SpeakerSide.Right:
                    TargetChannel.SetOutputSpeaker(Seldavex.Hardware.TeslaAPI.Enums.Speaker.Right);
                    break;

                default:
                    break;
            }
        }

        public void SetPulseOnOffTime(ushort pulseOnTimeSent, ushort pulseOffTimeSent)
        {
            // Both times are forwarded in the order given, with no check that either is nonzero.
            this.TargetChannel.SetPulseOnOffTime(pulseOnTimeSent,pulseOffTimeSent);
        }

        /// <summary>
        /// PlayTone reaches this only through SetupTone, and only with PureTone.
        /// </summary>
        public void SetSignal(StimuliType stimuliType)
        {
            // Maps stimulus types one to one by name; an unlisted value leaves the current device
            // signal unchanged.
            switch (stimuliType)
            {
                case StimuliType.Undefined:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.Undefined);
                    break;
                case StimuliType.NoOutput:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.NoOutput);
                    break;
                case StimuliType.PureTone:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.PureTone);
                    break;
                case StimuliType.WarbleTone:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.WarbleTone);
                    break;
                case StimuliType.NBNoise:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.NBNoise);
                    break;
                case StimuliType.LPNoise:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.LPNoise);
                    break;
                case StimuliType.HPNoise:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.HPNoise);
                    break;
                case StimuliType.WhiteNoise:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.WhiteNoise);
                    break;
                case StimuliType.PedNoise:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.PedNoise);
                    break;
                case StimuliType.PseudoNoise:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.PseudoNoise);
                    break;
                case StimuliType.InputChannel:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.InputChannel);
                    break;
                case StimuliType.OutputChannel:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.OutputChannel);
                    break;
                case StimuliType.Digital:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.Digital);
                    break;
                case StimuliType.Click:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.Click);
                    break;
                case StimuliType.Burst:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.Burst);
                    break;
                case StimuliType.Chirp:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.Chirp);
                    break;
                case StimuliType.AttackRelase:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.AttackRelase);
                    break;
                case StimuliType.Extra:
                    this.TargetChannel.SetSignal(Seldavex.Hardware.TeslaAPI.Enums.StimuliType.Extra);
                    break;

                default:
                    break;
            }
        }

        public void SetSinglePulseTime(ushort singlePusleTime)
        {
            this.TargetChannel.SetSinglePulseTime(singlePusleTime);
        }

        public void SetToneSwitch(bool switchOn)
        {
            // True maps to TONE_SW_ON and false to TONE_SW_OFF; PlayTone uses the first and
            // StopTone the second.
            this.TargetChannel.SetToneSwitch(switchOn ? Seldavex.Hardware.TeslaAPI.Enums.ToneSwitch.TONE_SW_ON :
                Seldavex.Hardware.TeslaAPI.Enums.ToneSwitch.TONE_SW_OFF);
        }

        public void SetToneSwitchRiseFallTime(ushort time)
        {
            this.TargetChannel.SetToneSwitchRiseFallTime(time);
        }

        /// <summary>
        /// Holds the API switch type between calls so SetIsInverseMode can resend it; until
        /// SetToneSwitchType maps a known value, it is the API enum's default.
        /// </summary>
        private Seldavex.Hardware.TeslaAPI.Enums.ToneSwitchType toneSwitchType;
        public void SetToneSwitchType(ToneSwitchType switchType)
        {

            // An unknown switch type keeps the previous type, but the mode is still sent again
            // below.
            switch (switchType)
            {
                case ToneSwitchType.Continous:
                    toneSwitchType = Seldavex.Hardware.TeslaAPI.Enums.ToneSwitchType.TONE_CONTINUOUS;
                    break;
                case ToneSwitchType.Pulse:
                    toneSwitchType = Seldavex.Hardware.TeslaAPI.Enums.ToneSwitchType.TONE_PUSLE;
                    break;
                case ToneSwitchType.ReversePulse:
                    toneSwitchType = Seldavex.Hardware.TeslaAPI.Enums.ToneSwitchType.TONE_REV_PULSE;
                    break;
                case ToneSwitchType.SinglePulse:
                    toneSwitchType = Seldavex.Hardware.TeslaAPI.Enums.ToneSwitchType.TONE_SINGLE_PULSE;
                    break;
                default:
                    break;
            }
           // Example: SetIsInverseMode(true) then SetToneSwitchType(Pulse) sends (true,
           // TONE_PUSLE); a following call with an unlisted type resends (true, TONE_PUSLE)
           // unchanged.
           this.TargetChannel.SetToneSwitchMode(this.isInverse, toneSwitchType);
        }

        public void SetupWarble(float warbleFrequency, ushort warbleIntensity, WarbleType warbleType)
        {
            // An unknown warble type sends nothing, so frequency and intensity are not applied
            // either.
            switch (warbleType)
            {
                // Frequency and intensity are forwarded unchanged; only the shape enum is
                // translated.
                case WarbleType.Sinus:
                    TargetChannel.SetupWarble(warbleFrequency, warbleIntensity, Seldavex.Hardware.TeslaAPI.Enums.WarbleType.WARBLE_SINUS);
                    break;
                case WarbleType.Square:
                    TargetChannel.SetupWarble(warbleFrequency, warbleIntensity, Seldavex.Hardware.TeslaAPI.Enums.WarbleType.WARBLE_SQUARE);
                    break;
                case WarbleType.Triangle:
                    TargetChannel.SetupWarble(warbleFrequency, warbleIntensity, Seldavex.Hardware.TeslaAPI.Enums.WarbleType.WARBLE_TRIANGLE);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Plays a tone by reusing this wrapper's own setters, so their mappings and gaps apply
        /// here too.
        /// </summary>
        public void PlayTone(int targetFrequency, float currentSoundLevel, SpeakerSide speakerSide)
        {
            // Pure tone is set once per wrapper; after another SetSignal call, PlayTone does not
            // switch back to pure tone.
            if (!isToneSetup)
            {
                this.SetupTone();
            }

            // Speaker, level and frequency are set before the tone switch so it starts with the
            // new settings.
            this.SetOutputSpeaker(speakerSide);
            this.SetOutputLevel(currentSoundLevel);
            this.SetFrequency(targetFrequency);
            // The switch goes on last; after a StopTone this turns output back on with the
            // settings just applied.
            this.SetToneSwitch(true);
        }

        /// <summary>
        /// Only the switch is turned off; speaker, level, frequency and signal stay as they were,
        /// so the next PlayTone overwrites just the ones it sets.
        /// </summary>
        public void StopTone()
        {
            this.SetToneSwitch(false);
        }

        /// <summary>
        /// Set to true only in SetupTone and never reset, so it stays true for the wrapper's whole
        /// life.
        /// </summary>
        bool isToneSetup = false;
        private void SetupTone()
        {
            this.SetSignal(StimuliType.PureTone);
            // Set after SetSignal returns, so if that call throws, the next PlayTone tries the
            // setup again.
            isToneSetup = true;
        }

        public ushort GetPulseDelayTime()
        {
            // Nothing is cached; each call asks the channel again.
            return TargetChannel.GetPulseDelayTime();
        }

        public void SetPulseDelayTime(ushort value)
        {
            // Forwarded unchanged with no local copy, so GetPulseDelayTime reports whatever the
            // channel returns afterwards.
            TargetChannel.SetPulseDelayTime(value);
        }
    }
}
