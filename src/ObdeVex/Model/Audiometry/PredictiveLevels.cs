/*
 * Builds per-frequency percentile levels for an age and gender from PredictiveValuesTable. For
 * each frequency it picks that gender's table and takes the last row whose starting age is at or
 * below the given age. For example, a man aged 47 at 250 Hz gets row 45, giving 4, 10 and 17.
 */
namespace ObdeVex.Model.Audiometry
{
    using ObdeVex.Domain;
    using System.Collections.Generic;

    public class PredictiveLevel
    {
        public uint Frequency { get; set; }
        /// <summary>
        /// values[0] holds the row's age, so the percentiles start at index 1.
        /// </summary>
        public double LowPercentile => this.values[1];
        public double MidPercentile => this.values[2];
        public double HighPercentile => this.values[3];

        internal void SetValues(int[] l) => this.values = l;

        private int[] values;
    }

    public class PredictiveLevels
    {
        public static List<PredictiveLevel> GetLevels(uint age, Gender gender)
        {
            var res = new List<PredictiveLevel>();

            for (int i = 0; i < PredictiveValuesTable.levels.Length; i++)
            {
                uint frq = (uint)PredictiveValuesTable.levels[i];
                int[][] table;

                if (gender == Gender.Male)
                {
                    table = (int[][])PredictiveValuesTable.Male[i];
                }
                else
                if (gender == Gender.Female)
                {
                    table = (int[][])PredictiveValuesTable.Female[i];
                }
                else
                {
                    // Any gender other than Male or Female yields an empty list.
                    return res;
                }

                var ret = new PredictiveLevel { Frequency = frq };

                var values = GetForAge(table, age);
                // Every table starts at age 20, so a younger age returns an empty list at the
                // first frequency; ages over 80 keep the 80 row.
                if (values is null) { return res; }

                ret.SetValues(values);
                res.Add(ret);
            }

            return res;
        }

        private static int[]? GetForAge(int[][] tbl, uint age)
        {
            int[]? lastentry = null;

            foreach (var l in tbl)
            {
                if (age >= l[0])
                {
                    lastentry = l;
                }
            }

            return lastentry;
        }
    }
}
