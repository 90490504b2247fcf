/*
 * Mutable pair of nullable bounds, empty only when neither bound is set.
 */
namespace ObdeVex.Common.Tools.FilteredHeaders
{
    public class DoubleRange
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public bool IsEmpty => !From.HasValue && !To.HasValue;
    }
}
