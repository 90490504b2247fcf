/*
 * Public stimulus kinds numbered on from STIM_PURE_TONE = 1, so STIM_WARBLE_TONE is 2 and
 * STIM_EXTRA is 16.
 */
namespace TeslaIntegration.TeslaHardware
{
    public enum StimuliType
    {
        /// <summary>
        /// The default value is STIM_NO_OUTPUT (0), not this -1 member.
        /// </summary>
        STIM_UNDEFINED = -1,
        STIM_NO_OUTPUT = 0,
        STIM_PURE_TONE = 1,
        STIM_WARBLE_TONE,
        STIM_NB_NOISE,
        STIM_LP_NOISE,
        STIM_HP_NOISE,
        STIM_WHITE_NOISE,
        STIM_PED_NOISE,
        STIM_PSEUDO_NOISE,
        STIM_INPUT_CH,
        STIM_OUTPUT_CH,
        STIM_DIGITAL,
        STIM_CLICK,
        STIM_BURST,
        STIM_CHIRP,
        STIM_ATTACKRELASE,
        STIM_EXTRA
    }
}
