/*
 * Copies audiometry results from one staging test into another. The target keeps its own
 * test-level data (device settings, type, noise, date, examiner and source type), and its reading
 * sets are rebuilt from the source's. Each reading set is rebuilt through tone or speech builders
 * chosen by the type of its first reading.
 */
using System.Linq;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Services;

namespace ObdeVex.Modules.Audiometer.Services
{
    // For audiometry copying tests needs to copy reading sets.
    public class ReadingSetsCopyService : ITestResultsCopyService
    {
        private AudiogramParser audiogramParser;

        public ReadingSetsCopyService(AudiogramParser audiogramParser)
        {
            this.audiogramParser = audiogramParser;
        }

        /// <summary>
        /// The first reading decides the kind of the whole set, and every later reading is cast to
        /// that same type. An empty set is copied as an empty tone set.
        /// </summary>
        public void CopyReadingSet(AudiometryTestBuilder testBuilder, ReadingSet rs)
        {
            if (rs.Readings.Any() && rs.Readings.First() is ToneReading
                || !rs.Readings.Any())
            {
                // The constructor takes Unaided, but the WithAided call right after overrides it
                // with the source's aided type.
                var rsBuilder = new ToneReadingSetBuilder(rs.Ear, rs.ConductionType, AidedType.Unaided);
                rsBuilder
                    .WithExtensionData(rs.ExtensionData)
                    .WithAided(rs.AidedType);

                foreach (var reading in rs.Readings)
                {
                    this.CopyToneReading(rsBuilder, (ToneReading) reading);
                }

                testBuilder.HavingReadingSet(rsBuilder.Build());
            }
            else if (rs.Readings.Any() && rs.Readings.First() is SpeechReading)
            {
                var rsBuilder = new SpeechReadingSetBuilder(rs.Ear, rs.ConductionType)
                    .WithAided(rs.AidedType)
                    .WithSyllabication(rs.Syllabication)
                    .WithExtensionData(rs.ExtensionData);

                foreach (SpeechReading sr in rs.Readings)
                {
                    // Each speech reading is rebuilt from its type, intensity and score, and its
                    // masking and extension data are added in the configuration callback.
                    rsBuilder.HavingReading(sr.ToneSpeechReadingType, sr.Intensity, sr.ScorePercent,
                        builder =>
                        {
                            builder.WithMasking(sr.Masked);
                            builder.WithExtensionData(sr.ExtensionData);
                        });
                }

                testBuilder.HavingReadingSet(rsBuilder.Build());
            }
        }


        /// <summary>
        /// Copies decibels, masking and extension data, and turning points only when the source has
        /// them, as a new array.
        /// </summary>
        private void CopyToneReading(ToneReadingSetBuilder rsBuilder, ToneReading tr)
        {
            rsBuilder.HavingReading(tr.ToneSpeechReadingType,
                tr.Frequency, builder =>
                {
                    builder.WithDecibels(tr.Db).WithMasking(tr.Masked).WithExtensionData(tr.ExtensionData);
                    if (tr.TurningPoints != null)
                    {
                        builder.WithTurningPoints(tr.TurningPoints.ToArray());
                    }
                });
        }

        public bool TryCopyTestResults(StagingTest source, ref StagingTest target)
        {
            // Both payloads must parse as audiometry tests. If either fails, false is returned and
            // target.Data is not touched.
            if (!this.audiogramParser.TryParse<AudiometryTest>(source?.Data, out AudiometryTest sourceTest) ||
                !this.audiogramParser.TryParse<AudiometryTest>(target?.Data,
                    out AudiometryTest targetTest))
            {
                return false;
            }


            // Only header fields are taken from the target, so any reading sets the target had are
            // discarded and replaced by the source's.
            var destTestBuilder = new AudiometryTestBuilder()
                .HavingDeviceSettings(targetTest.DeviceSettings)
                .WithAudiogramTestType(targetTest.TestType)
                .WithAverageNoise(targetTest.AverageNoise)
                .WithDateOfTest(targetTest.DateOfTest)
                .WithExaminer(targetTest.Examiner)
                .WithTestSourceType(targetTest.TestSourceType);

            foreach (var rs in sourceTest.ReadingSets)
            {
                this.CopyReadingSet(destTestBuilder, rs);
            }

            // The copy is written back by replacing the target's serialized Data.
            target.Data = this.audiogramParser.Serialize(destTestBuilder.Build());
            return true;
        }
    }
}
