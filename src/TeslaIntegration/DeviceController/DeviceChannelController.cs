/*
 * Wraps one hardware channel so its settings can be changed whether or not the owning
 * DeviceController holds control. Each setter stores the value in a local field, forwards it to
 * the channel only while HasControl is true, and raises LocalFieldChanged. A value equal to the
 * cached one does nothing at all. The GetLocal methods read that cache, while GetMax,
 * GetOutputLevel and GetPulseDelayTime ask the channel directly. When control is gained,
 * DeviceController calls SetupChannel to replay the cache onto the hardware.
 */
using System;
using System.Collections.Generic;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.DeviceController
{
    public class DeviceChannelController : IDeviceChannel
    {
        /// <summary>
        /// Raised after any cached value changes, even when nothing was sent to the channel because
        /// control was not held.
        /// </summary>
        public Action LocalFieldChanged;
        private readonly IDeviceChannel channel;
        private readonly DeviceController deviceController;
        /// <summary>
        /// Cached settings start at their type defaults: 0, false, SpeakerSide.None,
        /// StimuliType.NoOutput, ToneSwitchType.Continous and WarbleType.Sinus. Setting a value
        /// equal to one of these counts as no change.
        /// </summary>
        private int freq;
        private bool isInverse;

        /// <summary>
        /// Set by the first PlayTone call, so only that call selects the PureTone signal.
        /// </summary>
        private bool isToneSetup;
        private float outputLevel;
        private ushort pulseDelayTime;
        private ushort pulseOffTimeSent;
        private ushort pulseOnTimeSent;
        private ushort singlePusleTime;
        private SpeakerSide speaker;
        private StimuliType stimuliTypeSent;
        private bool switchOn;
        private ushort toneSwitchRiseFallTime;
        private ToneSwitchType toneSwitchType;
        private float warbleFrequencySent;
        private ushort warbleIntensitySent;
        private WarbleType warbleTypeSent;

        public DeviceChannelController(DeviceController deviceController, IDeviceChannel channel)
        {
            this.deviceController = deviceController;
            this.channel = channel;
        }

        public int GetLocalFrequency()
        {
            return freq;
        }

        public bool GetLocalIsInverseMode()
        {
            return isInverse;
        }

        public float GetLocalOutputLevel()
        {
            return outputLevel;
        }

        public ushort GetLocalPulseDelayTime()
        {
            return pulseDelayTime;
        }

        public ushort GetLocalPulseOffTimeSent()
        {
            return pulseOffTimeSent;
        }

        public ushort GetLocalPulseOnTimeSent()
        {
            return pulseOnTimeSent;
        }

        public StimuliType GetLocalSignal()
        {
            return stimuliTypeSent;
        }

        public ushort GetLocalSinglePulseTime()
        {
            return singlePusleTime;
        }

        public SpeakerSide GetLocalSpeakerSide()
        {
            return speaker;
        }

        public bool GetLocalToneSwitch()
        {
            return switchOn;
        }

        public ToneSwitchType GetLocalToneSwitchType()
        {
            return toneSwitchType;
        }

        public float GetLocalWarbleFrequency()
        {
            return warbleFrequencySent;
        }

        public ushort GetLocalWarbleIntensitySent()
        {
            return warbleIntensitySent;
        }

        public WarbleType GetLocalWarbleTypeSent()
        {
            return warbleTypeSent;
        }

        /// <summary>
        /// Unlike the GetLocal methods, these read from the hardware channel, not from the cache.
        /// </summary>
        public Tone[] GetMax()
        {
            return channel.GetMax();
        }

        public float GetOutputLevel()
        {
            return channel.GetOutputLevel();
        }

        public ushort GetPulseDelayTime()
        {
            return channel.GetPulseDelayTime();
        }

        /// <summary>
        /// The steps are: pure-tone signal on first use, then speaker, level and frequency, and the
        /// switch last, so the tone turns on only after its parameters are sent. Each step goes
        /// through its setter, so unchanged values are skipped; if the switch is already on, only
        /// the changed parameters reach the channel.
        /// </summary>
        public void PlayTone(int targetFrequency, float currentSoundLevel, SpeakerSide speakerSide)
        {
            if (!isToneSetup) SetupTone();

            SetOutputSpeaker(speakerSide);
            SetOutputLevel(currentSoundLevel);
            SetFrequency(targetFrequency);
            SetToneSwitch(true);
        }

        public void SetFrequency(int freq)
        {
            // Example: with freq cached as 1000, SetFrequency(1000) sends nothing and raises no
            // event. SetFrequency(2000) caches 2000, sends it if control is held, and raises
            // LocalFieldChanged either way.
            if (SetField(ref this.freq, freq))
            {
                if (deviceController.HasControl) channel.SetFrequency(freq);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetIsInverseMode(bool isInverse)
        {
            if (SetField(ref this.isInverse, isInverse))
            {
                if (deviceController.HasControl) channel.SetIsInverseMode(isInverse);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetOutputLevel(float outputLevel)
        {
            if (SetField(ref this.outputLevel, outputLevel))
            {
                if (deviceController.HasControl) channel.SetOutputLevel(outputLevel);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetOutputSpeaker(SpeakerSide speaker)
        {
            if (SetField(ref this.speaker, speaker))
            {
                if (deviceController.HasControl) channel.SetOutputSpeaker(speaker);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetPulseDelayTime(ushort pulseDelayTime)
        {
            if (SetField(ref this.pulseDelayTime, pulseDelayTime))
            {
                if (deviceController.HasControl) channel.SetPulseDelayTime(pulseDelayTime);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetPulseOnOffTime(ushort pulseOnTimeSent, ushort pulseOffTimeSent)
        {
            // The non-short-circuit | makes both SetField calls run, so each field gets updated;
            // with || a changed on time would leave the off time uncached. Example: with the cache
            // at (10, 20), a call with (15, 25) changes both fields and the channel gets (15, 25).
            if (SetField(ref this.pulseOnTimeSent, pulseOnTimeSent)
                | SetField(ref this.pulseOffTimeSent, pulseOffTimeSent))
            {
                if (deviceController.HasControl) channel.SetPulseOnOffTime(pulseOnTimeSent, pulseOffTimeSent);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetSignal(StimuliType stimuliTypeSent)
        {
            if (SetField(ref this.stimuliTypeSent, stimuliTypeSent))
            {
                if (deviceController.HasControl) channel.SetSignal(stimuliTypeSent);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetSinglePulseTime(ushort singlePusleTime)
        {
            if (SetField(ref this.singlePusleTime, singlePusleTime))
            {
                if (deviceController.HasControl) channel.SetSinglePulseTime(singlePusleTime);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetToneSwitch(bool switchOn)
        {
            if (SetField(ref this.switchOn, switchOn))
            {
                if (deviceController.HasControl) channel.SetToneSwitch(switchOn);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetToneSwitchRiseFallTime(ushort toneSwitchRiseFallTime)
        {
            if (SetField(ref this.toneSwitchRiseFallTime, toneSwitchRiseFallTime))
            {
                if (deviceController.HasControl) channel.SetToneSwitchRiseFallTime(toneSwitchRiseFallTime);

                LocalFieldChanged?.Invoke();
            }
        }

        /// <summary>
        /// Returns the cached rise/fall time; this overload sends nothing to the channel.
        /// </summary>
        public ushort SetToneSwitchRiseFallTime()
        {
            return toneSwitchRiseFallTime;
        }

        public void SetToneSwitchType(ToneSwitchType toneSwitchType)
        {
            if (SetField(ref this.toneSwitchType, toneSwitchType))
            {
                if (deviceController.HasControl) channel.SetToneSwitchType(toneSwitchType);

                LocalFieldChanged?.Invoke();
            }
        }

        public void SetupWarble(float warbleFrequencySent, ushort warbleIntensitySent, WarbleType warbleTypeSent)
        {
            // All three SetField calls run because of |. If any one value differs, all three are
            // sent together.
            if (SetField(ref this.warbleFrequencySent, warbleFrequencySent)
                | SetField(ref this.warbleIntensitySent, warbleIntensitySent)
                | SetField(ref this.warbleTypeSent, warbleTypeSent))
            {
                if (deviceController.HasControl)
                    channel.SetupWarble(warbleFrequencySent, warbleIntensitySent, warbleTypeSent);

                LocalFieldChanged?.Invoke();
            }
        }

        /// <summary>
        /// Goes through SetToneSwitch, so when the switch is already off nothing is sent and no
        /// event is raised.
        /// </summary>
        public void StopTone()
        {
            SetToneSwitch(false);
        }
        /// <summary>
        /// Returns true only when the value differs under EqualityComparer&lt;T&gt;.Default, which
        /// compares float values exactly.
        /// </summary>
        private bool SetField<T>(ref T field, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Goes through SetSignal, so PureTone is sent only when it differs from the cached signal
        /// and control is held.
        /// </summary>
        private void SetupTone()
        {
            SetSignal(StimuliType.PureTone);
            isToneSetup = true;
        }

        /// <summary>
        /// Sends every cached value to the wrapped channel with neither the change check nor the
        /// control check, so the hardware ends up matching the cache. Raises no LocalFieldChanged.
        /// </summary>
        internal void SetupChannel(IDeviceChannel deviceChannel)
        {
            channel.SetFrequency(freq);
            channel.SetIsInverseMode(isInverse);
            channel.SetOutputLevel(outputLevel);
            channel.SetOutputSpeaker(speaker);
            channel.SetPulseDelayTime(pulseDelayTime);
            channel.SetPulseOnOffTime(pulseOnTimeSent, pulseOffTimeSent);
            channel.SetSignal(stimuliTypeSent);
            channel.SetSinglePulseTime(singlePusleTime);
            channel.SetToneSwitch(switchOn);
            channel.SetToneSwitchRiseFallTime(toneSwitchRiseFallTime);
            channel.SetToneSwitchType(toneSwitchType);
            channel.SetupWarble(warbleFrequencySent, warbleIntensitySent, warbleTypeSent);
        }
    }
}
