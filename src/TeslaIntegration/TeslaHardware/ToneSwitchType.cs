/*
 * Internal; members run from 1 to 4, so default 0 matches no member.
 */
namespace TeslaIntegration.TeslaHardware
{
    enum ToneSwitchType
    {
        TONE_CONTINUOUS = 1,
        TONE_PUSLE,
        TONE_SINGLE_PULSE,
        TONE_REV_PULSE
    }
}
