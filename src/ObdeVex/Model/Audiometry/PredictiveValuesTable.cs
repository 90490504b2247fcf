/*
 * Holds the lookup data that PredictiveLevels reads: a list of frequencies and, for each gender,
 * one table per frequency. levels[i] names the frequency for Female[i] and Male[i], so all three
 * arrays must keep the same length and order. Each table has 13 rows keyed by ages 20 to 80 in
 * steps of 5. Each row is the age followed by the three values that PredictiveLevel exposes as its
 * low, middle and high percentiles.
 */
namespace ObdeVex.Model.Audiometry
{
    /// <summary>
    /// PredictiveLevels reads the arrays through the type name, so no instance is needed to use the
    /// data.
    /// </summary>
    public class PredictiveValuesTable
    {
        /// <summary>
        /// An instance holds no state of its own; the constructor sets nothing because every member
        /// is static.
        /// </summary>
        public PredictiveValuesTable()
        {
        }

        /// <summary>
        /// GetLevels loops over this array's length and uses each index for both gender tables.
        /// Adding a frequency here without a matching table in Female and Male therefore throws
        /// IndexOutOfRangeException. For example, levels[5] is 4000, so Female[5] and Male[5] hold
        /// the 4000 Hz rows. The list spans 250 to 8000 Hz but has no 1500 Hz entry, although
        /// CA850Record reads a 1500 Hz value, and no 125 or 750 Hz from
        /// StaticData.AUDIOGRAM_FREQUENCIES.
        /// </summary>
        public static int[] levels = new int[] { 250, 500, 1000, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// Typed as object[], so GetLevels casts each element to int[][]; anything else stored here
        /// throws InvalidCastException at lookup. Rows must stay in ascending age order, because
        /// GetForAge keeps the last row whose age is at or below the query, and out-of-order rows
        /// would return a row other than the nearest lower age. For example, a woman aged 62 at
        /// 4000 Hz matches rows 20 through 60, keeps row 60 and gets 12, 22 and 34. Low values may
        /// be negative, such as -2 at 1000 Hz for ages 20 and 25.
        /// </summary>
        public static object[] Female = new object[] { new int[][]
            {
                new int[] { 20, 2, 8, 14 },
                new int[] { 25, 3, 8, 14 },
                new int[] { 30, 3, 8, 14 },
                new int[] { 35, 3, 8, 15 },
                new int[] { 40, 4, 9, 16 },
                new int[] { 45, 4, 10, 17 },
                new int[] { 50, 5, 11, 18 },
                new int[] { 55, 6, 12, 19 },
                new int[] { 60, 6, 13, 21 },
                new int[] { 65, 7, 14, 23 },
                new int[] { 70, 9, 16, 24 },
                new int[] { 75, 10, 17, 27 },
                new int[] { 80, 11, 19, 29 }
            },
            new int[][]
            {
                new int[] { 20, 1, 5, 11 },
                new int[] { 25, 1, 5, 11 },
                new int[] { 30, 1, 6, 11 },
                new int[] { 35, 1, 6, 12 },
                new int[] { 40, 2, 7, 13 },
                new int[] { 45, 2, 8, 14 },
                new int[] { 50, 3, 9, 15 },
                new int[] { 55, 4, 10, 17 },
                new int[] { 60, 5, 11, 19 },
                new int[] { 65, 6, 13, 21 },
                new int[] { 70, 8, 14, 23 },
                new int[] { 75, 9, 16, 25 },
                new int[] { 80, 11, 18, 28 }
            },
            new int[][]
            {
                new int[] { 20, -2, 2, 7 },
                new int[] { 25, -2, 2, 7 },
                new int[] { 30, -1, 3, 7 },
                new int[] { 35, -1, 3, 8 },
                new int[] { 40, 0, 4, 9 },
                new int[] { 45, 0, 5, 11 },
                new int[] { 50, 1, 6, 12 },
                new int[] { 55, 2, 7, 14 },
                new int[] { 60, 4, 9, 16 },
                new int[] { 65, 5, 11, 18 },
                new int[] { 70, 6, 13, 21 },
                new int[] { 75, 8, 15, 24 },
                new int[] { 80, 10, 17, 27 }
            },
            new int[][]
            {
                new int[] { 20, -1, 4, 9 },
                new int[] { 25, -1, 4, 9 },
                new int[] { 30, 0, 4, 10 },
                new int[] { 35, 0, 5, 11 },
                new int[] { 40, 1, 6, 13 },
                new int[] { 45, 2, 8, 15 },
                new int[] { 50, 4, 10, 17 },
                new int[] { 55, 5, 12, 20 },
                new int[] { 60, 7, 14, 23 },
                new int[] { 65, 9, 17, 26 },
                new int[] { 70, 11, 20, 30 },
                new int[] { 75, 14, 23, 34 },
                new int[] { 80, 17, 27, 39 }
            },
            new int[][]
            {
                new int[] { 20, -1, 4, 10 },
                new int[] { 25, -1, 4, 11 },
                new int[] { 30, 0, 5, 11 },
                new int[] { 35, 1, 6, 13 },
                new int[] { 40, 2, 8, 15 },
                new int[] { 45, 3, 9, 17 },
                new int[] { 50, 5, 12, 20 },
                new int[] { 55, 7, 14, 23 },
                new int[] { 60, 9, 17, 27 },
                new int[] { 65, 12, 21, 32 },
                new int[] { 70, 15, 24, 36 },
                new int[] { 75, 18, 28, 42 },
                new int[] { 80, 21, 33, 48 }
            },
            new int[][]
            {
                new int[] { 20, 0, 6, 13 },
                new int[] { 25, 1, 6, 14 },
                new int[] { 30, 1, 7, 15 },
                new int[] { 35, 2, 9, 16 },
                new int[] { 40, 4, 10, 19 },
                new int[] { 45, 5, 13, 22 },
                new int[] { 50, 7, 15, 25 },
                new int[] { 55, 10, 18, 29 },
                new int[] { 60, 12, 22, 34 },
                new int[] { 65, 15, 26, 39 },
                new int[] { 70, 19, 30, 45 },
                new int[] { 75, 23, 35, 51 },
                new int[] { 80, 27, 41, 58 }
            },
            new int[][]
            {
                new int[] { 20, 1, 7, 15 },
                new int[] { 25, 1, 8, 16 },
                new int[] { 30, 2, 9, 17 },
                new int[] { 35, 3, 10, 20 },
                new int[] { 40, 5, 13, 23 },
                new int[] { 45, 7, 16, 26 },
                new int[] { 50, 10, 19, 31 },
                new int[] { 55, 13, 23, 36 },
                new int[] { 60, 17, 28, 43 },
                new int[] { 65, 21, 34, 50 },
                new int[] { 70, 25, 39, 57 },
                new int[] { 75, 30, 46, 66 },
                new int[] { 80, 36, 53, 75 }
            },
            new int[][]
            {
                new int[] { 20, 0, 8, 17 },
                new int[] { 25, 1, 8, 18 },
                new int[] { 30, 2, 10, 20 },
                new int[] { 35, 3, 12, 23 },
                new int[] { 40, 6, 15, 26 },
                new int[] { 45, 8, 18, 31 },
                new int[] { 50, 12, 23, 37 },
                new int[] { 55, 16, 28, 44 },
                new int[] { 60, 20, 34, 51 },
                new int[] { 65, 25, 41, 60 },
                new int[] { 70, 31, 48, 70 },
                new int[] { 75, 37, 56, 80 },
                new int[] { 80, 44, 65, 92 }
            }
        };

        /// <summary>
        /// Same shape and cast rule as Female, and read the same way. The 500 and 1000 Hz tables
        /// match Female row for row, while the other six differ in at least one row. At 4000 Hz, a
        /// man aged 62 gets row 60 with 21, 34 and 50, against 12, 22 and 34 for a woman. The
        /// largest entries, 64, 92 and 120, sit at 8000 Hz for age 80, and any older age keeps that
        /// row because no later row replaces it.
        /// </summary>
        public static object[] Male = new object[] { new int[][]
            {
                new int[] { 20, 2, 8, 14 },
                new int[] { 25, 2, 8, 14 },
                new int[] { 30, 2, 8, 15 },
                new int[] { 35, 3, 8, 15 },
                new int[] { 40, 3, 9, 16 },
                new int[] { 45, 4, 10, 17 },
                new int[] { 50, 4, 11, 18 },
                new int[] { 55, 5, 12, 20 },
                new int[] { 60, 6, 13, 21 },
                new int[] { 65, 7, 14, 23 },
                new int[] { 70, 8, 16, 25 },
                new int[] { 75, 9, 17, 27 },
                new int[] { 80, 11, 19, 29 }
            },
            new int[][]
            {
                new int[] { 20, 1, 5, 11 },
                new int[] { 25, 1, 5, 11 },
                new int[] { 30, 1, 6, 11 },
                new int[] { 35, 1, 6, 12 },
                new int[] { 40, 2, 7, 13 },
                new int[] { 45, 2, 8, 14 },
                new int[] { 50, 3, 9, 15 },
                new int[] { 55, 4, 10, 17 },
                new int[] { 60, 5, 11, 19 },
                new int[] { 65, 6, 13, 21 },
                new int[] { 70, 8, 14, 23 },
                new int[] { 75, 9, 16, 25 },
                new int[] { 80, 11, 18, 28 }
            },
            new int[][]
            {
                new int[] { 20, -2, 2, 7 },
                new int[] { 25, -2, 2, 7 },
                new int[] { 30, -1, 3, 7 },
                new int[] { 35, -1, 3, 8 },
                new int[] { 40, 0, 4, 9 },
                new int[] { 45, 0, 5, 11 },
                new int[] { 50, 1, 6, 12 },
                new int[] { 55, 2, 7, 14 },
                new int[] { 60, 4, 9, 16 },
                new int[] { 65, 5, 11, 18 },
                new int[] { 70, 6, 13, 21 },
                new int[] { 75, 8, 15, 24 },
                new int[] { 80, 10, 17, 27 }
            },
            new int[][]
            {
                new int[] { 20, -1, 4, 9 },
                new int[] { 25, -1, 4, 10 },
                new int[] { 30, 0, 5, 11 },
                new int[] { 35, 0, 6, 12 },
                new int[] { 40, 1, 7, 14 },
                new int[] { 45, 3, 9, 16 },
                new int[] { 50, 4, 11, 19 },
                new int[] { 55, 6, 13, 22 },
                new int[] { 60, 8, 16, 25 },
                new int[] { 65, 11, 19, 30 },
                new int[] { 70, 13, 22, 34 },
                new int[] { 75, 16, 26, 39 },
                new int[] { 80, 19, 30, 44 }
            },
            new int[][]
            {
                new int[] { 20, -1, 4, 11 },
                new int[] { 25, -1, 5, 11 },
                new int[] { 30, 0, 6, 13 },
                new int[] { 35, 1, 7, 15 },
                new int[] { 40, 3, 9, 17 },
                new int[] { 45, 5, 12, 21 },
                new int[] { 50, 7, 15, 25 },
                new int[] { 55, 10, 19, 30 },
                new int[] { 60, 14, 23, 36 },
                new int[] { 65, 17, 28, 42 },
                new int[] { 70, 21, 34, 49 },
                new int[] { 75, 26, 40, 57 },
                new int[] { 80, 31, 46, 65 }
            },
            new int[][]
            {
                new int[] { 20, 0, 6, 14 },
                new int[] { 25, 1, 7, 14 },
                new int[] { 30, 2, 8, 16 },
                new int[] { 35, 4, 11, 19 },
                new int[] { 40, 6, 14, 24 },
                new int[] { 45, 9, 18, 29 },
                new int[] { 50, 13, 22, 35 },
                new int[] { 55, 17, 28, 42 },
                new int[] { 60, 21, 34, 50 },
                new int[] { 65, 27, 41, 59 },
                new int[] { 70, 33, 49, 70 },
                new int[] { 75, 40, 58, 81 },
                new int[] { 80, 47, 68, 93 }
            },
            new int[][]
            {
                new int[] { 20, 0, 7, 16 },
                new int[] { 25, 1, 8, 17 },
                new int[] { 30, 2, 10, 19 },
                new int[] { 35, 4, 12, 22 },
                new int[] { 40, 7, 16, 27 },
                new int[] { 45, 10, 20, 33 },
                new int[] { 50, 14, 25, 39 },
                new int[] { 55, 19, 32, 48 },
                new int[] { 60, 24, 39, 57 },
                new int[] { 65, 30, 47, 67 },
                new int[] { 70, 37, 56, 79 },
                new int[] { 75, 45, 65, 92 },
                new int[] { 80, 53, 76, 105 }
            },
            new int[][]
            {
                new int[] { 20, 0, 8, 17 },
                new int[] { 25, 1, 9, 18 },
                new int[] { 30, 2, 11, 21 },
                new int[] { 35, 5, 14, 25 },
                new int[] { 40, 8, 18, 31 },
                new int[] { 45, 12, 24, 38 },
                new int[] { 50, 17, 30, 46 },
                new int[] { 55, 23, 38, 56 },
                new int[] { 60, 29, 46, 67 },
                new int[] { 65, 37, 56, 80 },
                new int[] { 70, 45, 67, 94 },
                new int[] { 75, 54, 79, 110 },
                new int[] { 80, 64, 92, 120 }
            }
        };
    }
}
