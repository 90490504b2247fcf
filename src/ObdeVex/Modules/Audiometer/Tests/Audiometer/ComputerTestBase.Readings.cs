using System.Collections.Generic;
using System.Linq;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;

namespace ObdeVex.Modules.Audiometer.Tests.Audiometer
{
    /// <summary>
    /// The readings of a computer test: each threshold goes into the air-conduction set of the ear
    /// under test in <see cref="ATest.AudiometryTest"/>.
    /// </summary>
    public abstract partial class ComputerTestBase
    {
        /// <summary>
        /// The ear's air-conduction set of the test, added to the test on first use. The test's
        /// sets and their readings are lists, as <see cref="PC850Controller"/> makes them.
        /// </summary>
        internal static ReadingSet GetReadingSetForEar(AudiometryTest test, Ear ear)
        {
            var readingSets = (ICollection<ReadingSet>)test.ReadingSets;
            var readingSet = readingSets.FirstOrDefault(set => set.Ear == ear && set.ConductionType == ConductionType.Air);
            if (readingSet == null)
            {
                readingSet = new ReadingSet(ear, ConductionType.Air, AidedType.Unaided, new List<Reading>());
                readingSets.Add(readingSet);
            }

            return readingSet;
        }

        /// <summary>
        /// Puts the reading into the current set in place of any reading at its frequency.
        /// </summary>
        internal static void AddReading(ReadingSet readingSet, ToneReading reading)
        {
            var readings = (ICollection<Reading>)readingSet.Readings;
            foreach (var old in readings.OfType<ToneReading>().Where(r => r.Frequency == reading.Frequency).ToList())
            {
                readings.Remove(old);
            }

            readings.Add(reading);
        }

        private ReadingSet GetReadingSetForEar(Ear ear)
        {
            return GetReadingSetForEar(this.AudiometryTest, ear);
        }

        private void AddReading(ToneReadingBuilder rb)
        {
            if (this.currentReadingSet != null)
            {
                AddReading(this.currentReadingSet, rb.Build());
            }
        }
    }
}
