/*
 * Converts a TimeSpan's whole days into whole mean-length years or months, truncating toward zero.
 */
namespace ObdeVex.Model.Audiometry
{
    using System;

    public static class TimeSpanExtensions
    {
        public static int GetYears(this TimeSpan timespan) => (int)(timespan.Days / 365.2425);

        public static int GetMonths(this TimeSpan timespan) => (int)(timespan.Days / 30.436875);
    }
}
