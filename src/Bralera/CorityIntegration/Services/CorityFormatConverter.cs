using Bralera.CorityIntegration.Model.AudiometricTest;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using System;
using System.Globalization;
using System.Linq;

namespace Bralera.CorityIntegration.Services
{
    /// <summary>
    /// Turns a downloaded audiometry test into the service's audiometric test record.
    /// </summary>
    public static class CorityFormatConverter
    {
        /// <summary>
        /// Writes the air-conduction thresholds of each ear into the l125..l8000 and r125..r8000
        /// fields (whole decibels as text) and the test date and time, the date in the given .NET
        /// format. Frequencies the record has no field for, and readings without a level, are left
        /// out; a later reading of a frequency replaces an earlier one.
        /// </summary>
        public static AudiometricTestModel ConvertToAudiometricTest(ObdeVex.Model.Audiometry.AudiometryTest audiometryTest, string dotNetDateFormat)
        {
            var model = new AudiometricTestModel
            {
                testDate = audiometryTest.DateOfTest.ToString(dotNetDateFormat, CultureInfo.InvariantCulture),
                testTime = audiometryTest.DateOfTest.ToString("HH:mm", CultureInfo.InvariantCulture)
            };

            var airReadingSets = (audiometryTest.ReadingSets ?? Enumerable.Empty<ReadingSet>())
                .Where(set => set.ConductionType == ConductionType.Air && set.Readings != null
                    && (set.Ear == Ear.Left || set.Ear == Ear.Right));
            foreach (var readingSet in airReadingSets)
            {
                foreach (var reading in readingSet.Readings.OfType<ToneReading>()
                    .Where(reading => reading.ToneSpeechReadingType == ToneSpeechReadingType.AC && reading.Db.HasValue))
                {
                    var field = typeof(AudiometricTestModel).GetProperty((readingSet.Ear == Ear.Left ? "l" : "r") + reading.Frequency);
                    field?.SetValue(model, Math.Round(reading.Db.Value).ToString(CultureInfo.InvariantCulture));
                }
            }

            return model;
        }
    }
}
