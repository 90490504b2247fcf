namespace ObdeVex.Modules.Tympanometer.Model
{
    /// <summary>
    /// Global Constants
    /// </summary>
    public class Consts
    {
        /// <summary>
        /// no. of tymp intensity levels
        /// </summary>
        public const int NO_OF_TYMP_LEVELS = 2;

        /// <summary>
        /// no. of stap intensity levels
        /// </summary>
        public const int NO_OF_STAP_LEVELS = 4;

        /// <summary>
        /// Max number of chars allowed for patient initials
        /// </summary>
        public const int NUMBER_OF_PATIENT_INITIALS = 3;

        /// <summary>
        /// Number of pure tone freqs available for reflex test
        /// </summary>
        public const int NUMBER_OF_REFLEX_PURE_TONES = 4;

        /// <summary>
        /// Number of noise in the noise band given for reflex test
        /// </summary>
        public const int NUMBER_OF_REFLEX_NOISE_SIGNALS = 1;

        /// <summary>
        /// No. of differnent configurations
        /// </summary>
        public const int TOTAL_NO_OF_REFLEX_CONFIGS = 5;

        /// <summary>
        /// Total no. of data points
        /// </summary>
        public const int NO_OF_MEASUREMENT_STEPS = 100;

        /// <summary>
        /// Number of entries in MaxDbLevels, which must stay in step with that array.
        /// </summary>
        public const int NUMBER_OF_REFLEX_MAX_LEVEL_CHOICES = 5;

        /// <summary>
        /// Selectable maximum reflex levels in dB, 5 dB apart; this is a mutable static array, so
        /// its contents can be changed at run time.
        /// </summary>
        public static int[] MaxDbLevels = new int[] { 90, 95, 100, 105, 110 };
    }
}
