/*
 * Derives the counts and feature flags that shape a stored tympanometry record from one format
 * version number. Only that number is written by data-contract serialization. Every other property
 * is recomputed from it on each read, so changing version changes all of them at once.
 * ProbeSpecificResults.Read uses these counts to decide how many values to take from the stream.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "DataFormatVersionInfo", Namespace = "https://www.bralera.com/")]
    public class DataFormatVersionInfo
    {
		[System.Runtime.Serialization.DataMember]
		public int version;

        public int NO_OF_STAP_LEVELS { get { return 4; } }
        public int NO_OF_STORED_REFLEX_SAMPLES_PER_TRACE { get { return 25; } }
        public int NUMBER_OF_REFLEX_PURE_TONES { get { return 4; } }
        /// <summary>
        /// Always 0 while USE_NOISE stays false.
        /// </summary>
        public int NUMBER_OF_REFLEX_NOISE_SIGNALS { get { return USE_NOISE ? 1 : 0; } }
        public bool USE_NOISE { get { return false; } }
        public DataFormatVersionInfo(int version)
        {
            this.version = version;
        }

        public bool USE_CONTRA { get { return version == 12 || version == 14; }}

        public bool OkToShow1KGradient { get { return version == 15 || version == 14; } }

        public int NUM_REFLEX_MODES { get { return USE_CONTRA ? 2 : 1; } }

        /// <summary>
        /// Number of tone entries stored per record with noise off: versions 12 and up give 4
        /// (AVAILABLE_REFLEX_TONES), and versions below 12 give 5 (TOTAL_NO_OF_REFLEX_TONES).
        /// </summary>
        public int REFLEX_TONES
        {
            get
            {
                if(version >= 13)
                {
                    return USE_NOISE ? (TOTAL_NO_OF_REFLEX_TONES) : (AVAILABLE_REFLEX_TONES);
                } else if(version >= 12)
                {
                    return AVAILABLE_REFLEX_TONES;
                } else
                { 
                    return TOTAL_NO_OF_REFLEX_TONES;
                }
            }
        }

        /// <summary>
        /// Versions 13 and up give 4 + 0 = 4, while older versions add one fixed extra entry,
        /// giving 5.
        /// </summary>
        public int TOTAL_NO_OF_REFLEX_TONES
        {
            get { return version >= 13 ? (NUMBER_OF_REFLEX_PURE_TONES + NUMBER_OF_REFLEX_NOISE_SIGNALS) : NUMBER_OF_REFLEX_PURE_TONES + 1; }
        }


        public int AVAILABLE_REFLEX_TONES
        {
            get { return USE_NOISE ? TOTAL_NO_OF_REFLEX_TONES : NUMBER_OF_REFLEX_PURE_TONES; }
        }
        public bool DISPLAY_REFLEX_THRESHOLD
        {
            get { return version == 15 || version == 14; }
        }
        /// <summary>
        /// TOTAL_NO_OF_REFLEX_TONES is 4 or 5 here and never below NO_OF_STAP_LEVELS, so this
        /// yields AVAILABLE_REFLEX_TONES, which is 4.
        /// </summary>
        public int NUMBER_OF_REFLEX_TRACES
        {
            get { return TOTAL_NO_OF_REFLEX_TONES < NO_OF_STAP_LEVELS ? NO_OF_STAP_LEVELS : AVAILABLE_REFLEX_TONES; }
        }

        /// <summary>
        /// 5 for every version except 13, which gives 1.
        /// </summary>
        public int NUM_BASELINE_MODES { get { return USE_1000HZ ? 5 : 1; } }
        public bool USE_1000HZ { get { return version != 13;} }


    }

}
