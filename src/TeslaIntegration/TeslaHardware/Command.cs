/*
 * Names 16-bit command codes, grouped in hex blocks: identity and channel queries from 0x100,
 * update control at 0x200, output and level at 0x300, frequency, warble and signal at 0x400, tone
 * switching and microphone at 0x500, calibration at 0x600. The enum is internal and has no zero
 * member, so default(Command) matches no command.
 */
namespace TeslaIntegration.TeslaHardware
{

    enum Command : ushort
    {
        GetFirmwareVersion = 0x100,
        GetHardwareVersion = 0x110,
        GetSerial = 0x120,

        SuspendUpdate = 0x200,
        ResumeUpdate = 0x210,

        GetNumberOfChannels = 0x220,

        SetOutput = 0x300,
        GetOutput = 0x301,

        SetOutputLevelMode = 0x310,

        SetOutputLevel = 0x311,
        GetOutputLevel = 0x312,
        GetMax = 0x350,

        SetOutputFrequency = 0x400,
        GetFrequency = 0x401,

        SetupWarble = 0x402,
        GetWarbleSetup = 0x403,

        SetSignal = 0x404,
        GetSignal = 0x405,

        SetToneSwitch = 0x501,
        GetToneSwitch = 0x502,
        SetToneSwitchMode = 0x503,
        GetToneSwitchMode = 0x504,
        SetToneSwitchRiseFallTime = 0x505,
        GetToneSwitchRiseFallTime = 0x506,
        SetPulseOnOffTime = 0x507,
        GetPulseOnOffTime = 0x508,
        SetSinglePulseTime = 0x509,
        /// <summary>
        /// Get/set pairs are not always consecutive: this getter (0x50A) comes before its setter
        /// (0x50B), and GetSinglePulseTime is 0x510, not 0x509 + 1.
        /// </summary>
        GetPulseDelayTime = 0x50A,
        SetPulseDelayTime = 0x50B,
        GetSinglePulseTime = 0x510,

        SetMicEnable = 0x511,
        SetMicGain = 0x513,
        GetMicGain = 0x514,

        CalibRead = 0x600,
        CalibSave = 0x601,

        CalibSetTargetLevel = 0x602,
        CalibSetAttn = 0x603,
        CalibSetMicInputOffset = 0x604,
        CalibSetMicInputOffsetDirect = 0x605,

        CalibSetMode = 0x610,

        CalibTestAttn = 0x630,


        GetCalibration = 0x4001,
        BulkRecive = 0x4101,

        SetCalibration = 0x8001,
        BulkSend = 0x8101,

    };
}
