/*
 * Derives tone frequency data and the speech-or-tone kind of a ReadingSet by walking its Readings,
 * recomputing on each call rather than caching.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.Model.Audiometry.Extensions
{
    public static class ReadingSetExtensions
    {
        /// <summary>
        /// Only ToneReading items contribute, so a speech set or an empty set yields an empty
        /// HashSet.
        /// </summary>
        public static HashSet<uint> GetFrequencies(this ReadingSet readingSet)
        {
            var frequencySet = new HashSet<uint>();

            foreach (var reading in readingSet.Readings)
            {
                if (reading is ToneReading toneReading)
                {
                    frequencySet.Add(toneReading.Frequency);
                }
            }

            return frequencySet;
        }

        public static Dictionary<uint, ToneReading> GetFrequencyToLevelMap(this ReadingSet readingSet)
        {
            var frequencyLevelMap = new Dictionary<uint, ToneReading>();

            foreach (var reading in readingSet.Readings)
            {
                if (reading is ToneReading toneReading)
                {
                    // Dictionary.Add throws ArgumentException if two tone readings in one set
                    // share a frequency.
                    frequencyLevelMap.Add(toneReading.Frequency, toneReading);
                }
            }

            return frequencyLevelMap;
        }

        /// <summary>
        /// The set's kind is judged by its first reading alone, and an empty set is not a speech
        /// set.
        /// </summary>
        public static bool IsSpeechSet(this ReadingSet readingSet) =>
            (readingSet.Readings.Count() > 0) && (readingSet.Readings.FirstOrDefault() is SpeechReading);
    }
}
