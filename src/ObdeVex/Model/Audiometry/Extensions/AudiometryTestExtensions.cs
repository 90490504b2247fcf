/*
 * Answers per-ear, per-frequency questions about an AudiometryTest by scanning its ReadingSets. It
 * relies on the ReadingSetExtensions helpers, which rebuild a frequency set or a
 * frequency-to-reading map on every call. GetFrequencies merges all sets regardless of ear, while
 * the lookups pick the first set for the given ear that holds the frequency. A missing reading
 * raises InvalidOperationException from GetReading and GetToneReading but yields false from
 * HasFrequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Domain;

namespace ObdeVex.Model.Audiometry.Extensions
{
    public static class AudiometryTestExtensions
    {
        /// <summary>
        /// Frequencies of both ears and every conduction type are merged, deduplicated by the
        /// HashSet and sorted ascending: sets holding 1000, 500 and 500, 2000 give 500, 1000, 2000.
        /// Speech-only sets add nothing.
        /// </summary>
        public static List<uint> GetFrequencies(this AudiometryTest audiometryTest)
        {
            var freqs = new HashSet<uint>();

            foreach (var readingSet in audiometryTest.ReadingSets)
            {
                freqs.UnionWith(readingSet.GetFrequencies());
            }

            var list = new List<uint>(freqs);
            list.Sort();
            return list;
        }

        public static float GetReading(this AudiometryTest audiometryTest, Ear ear, uint freq)
        {
            foreach (var readingSet in audiometryTest.ReadingSets)
            {
                if (readingSet.Ear == ear && readingSet.GetFrequencies().Contains(freq))
                {
                    // The map is indexed only after Contains succeeds, so the key is present; a
                    // set holding the same frequency twice makes GetFrequencyToLevelMap throw
                    // ArgumentException here.
                    var toneReading = readingSet.GetFrequencyToLevelMap()[freq];

                    if (toneReading != null)
                    {
                        // We assume here that Decibels will contain a value.
                        return (float)toneReading.Db;
                    }
                }
            }

            // Reached when no set for this ear has the frequency. The nullable cast on Db above
            // also throws InvalidOperationException when Db is null, so both failures surface as
            // the same exception type.
            throw new InvalidOperationException();
        }

        public static ToneReading GetToneReading(this AudiometryTest audiometryTest, Ear ear, uint freq)
        {
            foreach (var readingSet in audiometryTest.ReadingSets)
            {
                if (readingSet.Ear == ear && readingSet.GetFrequencies().Contains(freq))
                {
                    // Unlike GetReading, this returns the reading even when its Db is null.
                    return readingSet.GetFrequencyToLevelMap()[freq];
                }
            }

            throw new InvalidOperationException();
        }

        public static bool HasFrequency(this AudiometryTest audiometryTest, Ear ear, uint p)
        {
            foreach (var readingSet in audiometryTest.ReadingSets)
            {
                if (readingSet.Ear == ear)
                {
                    if (readingSet.GetFrequencies().Contains(p))
                    {
                        // A frequency whose reading has no Db value does not count, and the loop
                        // goes on to later sets for the same ear.
                        if (readingSet.GetFrequencyToLevelMap()[p].Db != null)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
