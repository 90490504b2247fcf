/*
 * Internal; TONE_REV follows TONE_MAN as 2, and default 0 matches no member.
 */
namespace TeslaIntegration.TeslaHardware
{
    enum ToneMode
    {
        TONE_MAN = 1,
        TONE_REV
    }
}
