/*
 * Enumerations of output settings: level mode, speaker side, stimulus type, tone switching and
 * warble shape.
 */
namespace TeslaIntegration.Interfaces
{
    public enum OutputLevelMode
    {
        /// <summary>
        /// cdBSpl is 0, so an unset OutputLevelMode field, such as the controller's cached mode,
        /// means cdBSpl.
        /// </summary>
        cdBHL = 1,
        cdBSpl = 0
    }

    public enum SpeakerSide
    {
        None,
        Left,
        Right,
        Both
    }

    public enum StimuliType
    {
        /// <summary>
        /// With Undefined at -1, the default value 0 is NoOutput.
        /// </summary>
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
        Extra = 16
    }

    public enum ToneSwitchType
    {
        Continous,
        Pulse,
        SinglePulse,
        ReversePulse
    }

    public enum WarbleType
    {
        Sinus,
        Triangle,
        Square
    }
}
