/*
 * Holds fixed HSE categorization inputs for hearing tests: a minimum age, age-band ends, frequency
 * sets, decibel limits, and per-sex hearing-loss level tables. It also maps an ear to a one-letter
 * alias. Nothing here is computed, since every member is a constant or a static readonly array.
 */
using System;
using ObdeVex.Domain;

namespace Bralera.Audiometry.StaticData
{
    public static class HseStaticData
    {
        public const Int16 CategorizationMinimalAge = 18;

        public const Int16 HseCategory4LatestTestDateValidYears = 3;

        public const Double HseCategory4RapidHearingLossChangeDecibels = 30;

        public const Double HseUnilateralHlEarImbalanceDifferenceDecibels = 40;

        /// <summary>
        /// Maps Left, Right and Both to L, R and B. A null ear or any other value falls to the
        /// default and returns an empty string.
        /// </summary>
        public static string GetAliasForEar(Ear? ear)
        {
            switch (ear)
            {
                case Ear.Left: return "L";
                case Ear.Right: return "R";
                case Ear.Both: return "B";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Nine inclusive upper bounds in ascending order, one for each age band that starts at
        /// CategorizationMinimalAge.
        /// </summary>
        public static readonly Int16[] CategorizationAgeIntervalsEndValues = new Int16[]
        {
            // 18-24, 25-29, 30-34, 35-39, 40-44, 45-49, 50-54, 55-59, 60-64
            24, 29, 34, 39, 44, 49, 54, 59, 64,
        };

        public static readonly UInt32[] HseRequiredFrequencies = new UInt32[]
        {
            // HSE required threshold frequencies in every audiogram
            1000,
            2000,
            3000,
            4000,
            6000,
        };

        /// <summary>
        /// This set and HseUnilateralHlFrequenciesToSum both use only frequencies from
        /// HseRequiredFrequencies.
        /// </summary>
        public static readonly UInt32[] HseCategory4FrequenciesToSum = new UInt32[]
        {
            // frequencies to sum as per HSE Fitness For Work Category 4
            3000, 
            4000, 
            6000,
        };

        public static readonly UInt32[] HseUnilateralHlFrequenciesToSum = new UInt32[]
        {
            1000,
            2000,
            3000,
            4000,
        };

        /// <summary>
        /// Each of the four level tables has ten ascending entries, one more than the nine age
        /// interval end values.
        /// </summary>
        public static readonly UInt16[] MalesMildHearingLossLevels = new UInt16[]
        {
            51, 67, 82, 100, 121, 142, 165, 190, 217, 235,
        };

        public static readonly UInt16[] FemalesMildHearingLossLevels = new UInt16[]
        {
            46, 55, 63, 71, 80, 93, 111, 131, 157, 175,
        };

        public static readonly UInt16[] MalesSignificantHearingLossLevels = new UInt16[]
        {
            95, 113, 132, 154, 183, 211, 240, 269, 296, 311,
        };

        public static readonly UInt16[] FemalesSignificantHearingLossLevels = new UInt16[]
        {
            78, 91, 105, 119, 134, 153, 176, 204, 235, 255,
        };
    }
}
