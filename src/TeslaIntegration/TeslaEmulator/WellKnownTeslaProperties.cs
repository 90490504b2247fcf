/*
 * Names device properties by string constants, one for each channel setting of IDeviceChannel and
 * for the mic and level-mode settings of IDevice. It also names device facts such as the serial
 * number, calibration date, channel count, maximum volumes, microphone input and patient response.
 * Because these are const, their values are copied into each calling assembly at compile time, so
 * changing one requires rebuilding the callers.
 */
namespace TeslaIntegration.TeslaEmulator
{
    public static class WellKnownTeslaProperties
    {
        public const string ChannelsCount = "channelsCount";

        public const string CalibrationDate = "calibrationDate";

        public const string Frequency = "frequency";

        public const string InverseMode = "inverseMode";

        public const string MaxVolumes = "maxVolumes";

        public const string MicrophonEnable = "microphonEnable";

        public const string MicrophonInputValue = "microphonInputValue";

        public const string OutputLevel = "outputLevel";

        public const string OutputLevelMode = "outputLevelMode";

        public const string PatientResponse = "patientResponse";

        public const string PulseDelayTime = "pulseDelayTime";

        public const string PulseOffTime = "pulseOffTime";

        public const string PulseOnTime = "pulseOnTime";

        public const string SinglePusleTime = "singlePusleTime";

        public const string SpeakerSide = "speakerSide";

        public const string StimuliType = "stimuliType";

        public const string ToneSwitch = "toneSwitch";

        public const string ToneSwitchRiseFallTime = "toneSwitchRiseFallTime";

        public const string ToneSwitchType = "toneSwitchType";

        public const string WarbleFrequency = "warbleFrequency";

        public const string WarbleIntensity = "warbleIntensity";

        public const string WarbleType = "warbleType";

        public const string SerialNumber = "serialNumber";
    }
}
