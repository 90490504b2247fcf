/*
 * Averages the decibel values of unaided air-conduction tone readings at 2000, 3000 and 4000 Hz,
 * returning null when no reading qualifies.
 */
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators
{
    public class NIHLCalculator
    {
        private uint[] checkedFrequencies = new uint[] { 2000, 3000, 4000 };

        public double? GetNIHLValue(IEnumerable<ToneReadingViewModel> toneReadings)
        {
            var usedToneReadings = toneReadings
                .Where(x => checkedFrequencies.Contains(x.Frequency)
                && x.SpeechReadingType == ToneSpeechReadingType.AC
                && x.AidedType == AidedType.Unaided
                && x.Decibels.HasValue)
                .AsEnumerable();
            
            if (!usedToneReadings.Any())
                return null;

            double? sum = usedToneReadings.Select(x => x.Decibels).Sum();
            var count = usedToneReadings.Count();

            // Every qualifying reading counts, including several at one frequency; for example 20,
            // 30 and 40 dB average to 30. The filtered query is enumerated separately by Any, Sum
            // and Count, so the source must yield the same items each time.
            return sum / count;
        }
    }
}
