/*
 * Defines the numeric codes exchanged with the device: command codes sent as ushort identifiers,
 * event codes the device pushes back, error codes it reports, and the values that the channel and
 * device classes write into request parameters. The numbers are part of the wire format, so
 * renumbering any member changes what the device receives.
 */
namespace Seldavex.Hardware.TeslaAPI.Enums
{
    /// <summary>
    /// Each member's value is the command code passed to CommunicationHelper.SendCommand, and
    /// TeslaChannel or TeslaDevice decides which parameters follow it.
    /// </summary>
    internal enum Command : ushort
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
        GetPulseDelayTime = 0x50a,
        SetPulseDelayTime = 0x50b,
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
        BulkSend = 0x8101
    }

    /// <summary>
    /// These codes are registered with SetEventReceiver in the TeslaDevice constructor, and each
    /// routes an unsolicited device message to one handler there.
    /// </summary>
    internal enum Event : ushort
    {
        PatientResponse = 0x2505,
        Signal50Percent = 0x2506,
        SoundRoomMonitor = 0x2508,
        Plus20dB = 0x2510,
        Error = 0x3000
    }

    /// <summary>
    /// TeslaDevice.ErrorHandler builds this from a single byte, so a byte that matches no member
    /// still yields an Error holding that number.
    /// </summary>
    public enum Error
    {
        NO_ERR = 0,
        ERR_ATTN_FIX = 10,
        ERR_ATTN_VCA = 20,
        ERR_ATTN_CODEC = 30,
        ERR_EEPROM_DRV = 40,
        ERR_EEPROM_PAGE = 50,
        ERR_EEPROM_READ = 60,
        ERR_EEPROM_CRC = 70,
        ERR_EEPROM_ERASED_OK = 80,
        ERR_EEPROM_ERASED_FAILED = 90,
        ERR_LEVEL = 100,
        ERR_LEVEL_TOO_HIGH = 110,
        ERR_PARAMETER = 150,
    }

    /// <summary>
    /// TeslaChannel.SetToneSwitchMode writes this as a byte: TONE_REV when isInverse is true,
    /// otherwise TONE_MAN.
    /// </summary>
    internal enum ToneSwitchMode
    {
        TONE_MAN = 0x01,
        TONE_REV = 0x02,
    }

    public enum OutputLevelMode
    {
        cdBSpl = 0,
        cdBHL = 1,
    }

    /// <summary>
    /// This is the caller-facing choice, which TeslaChannel.SetOutputSpeaker maps onto Outputs
    /// before sending.
    /// </summary>
    public enum Speaker
    {
        None = 0,
        Left = 1,
        Right = 2,
    }

    /// <summary>
    /// The members have the implicit values 0 to 3, and SetToneSwitch sends that value as one byte,
    /// so reordering them changes what is sent.
    /// </summary>
    public enum ToneSwitch
    {
        TONE_SW_OFF,
        TONE_SW_ON,
        TONE_SW_MUTE,
        TONE_SW_UNMUTE,
    }

    /// <summary>
    /// These are the values actually written for SetOutput; the Speaker mapping never produces
    /// Undefined.
    /// </summary>
    public enum Outputs
    {
        Undefined = 0,
        None = 1,
        AC1_Left = 2,
        AC1_Right = 3,
    }


    public enum StimuliType
    {
        Undefined = -1,
        NoOutput = 0,
        PureTone = 1,
        WarbleTone = 2,
        NBNoise = 3,
        LPNoise = 4,
        HPNoise = 5,
        WhiteNoise = 6,
        PedNoise = 7,
        PseudoNoise = 8,
        InputChannel = 9,
        OutputChannel = 10,
        Digital = 11,
        Click = 12,
        Burst = 13,
        Chirp = 14,
        AttackRelase = 15,
        Extra = 16,
    }

    public enum WarbleType
    {
        WARBLE_SINUS = 0,
        WARBLE_TRIANGLE = 1,
        WARBLE_SQUARE = 2,
    }

    public enum ToneSwitchType
    {
        TONE_CONTINUOUS = 1,
        TONE_PUSLE = 2,
        TONE_SINGLE_PULSE = 3,
        TONE_REV_PULSE = 4,
    }
}
