/*
 * Defines a per-channel tone generator. It reads maximum levels, output level and pulse delay,
 * sets signal, frequency, level, speaker, pulse, switch and warble parameters, and starts or stops
 * a tone.
 */
namespace TeslaIntegration.Interfaces
{
    public interface IDeviceChannel
    {
        /// <summary>
        /// HeadphonesRangeProvider maps these tones by their frequency as a uint; two tones with
        /// the same frequency make Dictionary.Add throw.
        /// </summary>
        Tone[] GetMax();

        float GetOutputLevel();

        ushort GetPulseDelayTime();

        void PlayTone(int targetFrequency, float currentSoundLevel, SpeakerSide speakerSide);

        void SetFrequency(int freq);

        void SetIsInverseMode(bool isInverse);

        void SetOutputLevel(float vol);

        void SetOutputSpeaker(SpeakerSide speaker);

        void SetPulseDelayTime(ushort value);

        void SetPulseOnOffTime(ushort pulseOnTimeSent, ushort pulseOffTimeSent);

        void SetSignal(StimuliType stimuliTypeSent);

        void SetSinglePulseTime(ushort singlePusleTime);

        void SetToneSwitch(bool switchOn);

        void SetToneSwitchRiseFallTime(ushort value);

        void SetToneSwitchType(ToneSwitchType switchType);

        void SetupWarble(float warbleFrequencySent, ushort warbleIntensitySent, WarbleType warbleTypeSent);

        void StopTone();
    }
}
