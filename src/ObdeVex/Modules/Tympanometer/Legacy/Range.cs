/*
 * Tracks the lowest and highest of a series of values as an immutable interval: each Visit returns
 * a new Range widened to cover a value or another range, or this one unchanged.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
    public class Range
    {
        /// <summary>
        /// A NaN min means the range is empty; both Visit methods check only min for that.
        /// </summary>
        public readonly double min = double.NaN;
        public readonly double max = double.NaN;

        public Range()
        {
        }

        public Range(double min, double max)
        {
            this.min = min;
            this.max = max;
        }

        public	Range Visit(double value)
        {
            if (double.IsNaN(min))
                return new Range(value, value);
            else if (value < min)
                return new Range(value, max);
            else if (value > max)
                return new Range(min, value);
            else
                return this;
        }

        public Range Visit(Range r2)
        {
            if (r2 == null || double.IsNaN(r2.min))
                return this;
            if (double.IsNaN(min))
                return new Range(r2.min, r2.max);
            return new Range(Math.Min(min, r2.min), Math.Max(max, r2.max));
        }
    }

}
