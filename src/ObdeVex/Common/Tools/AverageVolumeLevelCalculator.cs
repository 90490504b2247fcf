using System.Linq;

namespace ObdeVex.Common.Tools
{
    /// <summary>
    /// Averages room noise levels: the levels of one reading, and all levels read so far.
    /// </summary>
    public class AverageVolumeLevelCalculator
    {
        private double sum;
        private int count;

        /// <summary>
        /// The mean of the levels of one reading; 0 for an empty reading.
        /// </summary>
        public double GetAverageOfSingleArray(double[] levels)
        {
            return levels.Length == 0 ? 0 : levels.Average();
        }

        /// <summary>
        /// Adds the levels of one reading to the running average.
        /// </summary>
        public void AddReadings(double[] levels)
        {
            sum += levels.Sum();
            count += levels.Length;
        }

        /// <summary>
        /// The mean of all levels added so far, or null when none were added.
        /// </summary>
        public double? GetAverage()
        {
            return count == 0 ? default(double?) : sum / count;
        }
    }
}
