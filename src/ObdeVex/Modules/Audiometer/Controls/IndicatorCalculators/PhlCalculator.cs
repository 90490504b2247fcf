using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;

/// <summary>
/// Percentage hearing loss (PHL) of both ears by the AAO-HNS rule: each ear's mean threshold at
/// 500, 1000, 2000 and 3000 Hz above 25 dB counts 1.5% per dB (0 to 100%), and the binaural figure
/// weighs the better ear five times the worse one.
/// </summary>
public class PhlCalculator
{
    private static readonly uint[] phlFrequencies = { 500, 1000, 2000, 3000 };

    private const double lowFence = 25;
    private const double percentPerDecibel = 1.5;

    /// <summary>
    /// Null entries are skipped and the first set of each ear is used. Null unless both ears have
    /// a level at every PHL frequency. Example: a left ear at 40 dB everywhere (22.5%) and a right
    /// ear at 25 dB (0%) give (5 x 0 + 22.5) / 6 = 3.75.
    /// </summary>
    public double? CalculatePhl(IEnumerable<ReadingSet> readingSets)
    {
        var sets = readingSets.Where(set => set != null).ToList();
        double? left = GetMonauralLoss(sets.FirstOrDefault(set => set.Ear == Ear.Left));
        double? right = GetMonauralLoss(sets.FirstOrDefault(set => set.Ear == Ear.Right));
        if (left == null || right == null)
        {
            return null;
        }

        double better = Math.Min(left.Value, right.Value);
        double worse = Math.Max(left.Value, right.Value);
        return (5 * better + worse) / 6;
    }

    private static double? GetMonauralLoss(ReadingSet readingSet)
    {
        if (readingSet == null)
        {
            return null;
        }

        var levels = new List<double>();
        foreach (uint frequency in phlFrequencies)
        {
            // The first tone reading with a level at the frequency counts.
            var reading = readingSet.Readings.OfType<ToneReading>().FirstOrDefault(r => r.Frequency == frequency && r.Db.HasValue);
            if (reading == null)
            {
                return null;
            }

            levels.Add(reading.Db.Value);
        }

        double loss = (levels.Average() - lowFence) * percentPerDecibel;
        return Math.Max(0, Math.Min(100, loss));
    }
}
