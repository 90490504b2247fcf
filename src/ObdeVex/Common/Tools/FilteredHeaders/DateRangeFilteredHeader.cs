using System;

namespace ObdeVex.Common.Tools.FilteredHeaders
{
    /// <summary>
    /// Date range filter. When the start is after the end, the end is moved to the start.
    /// </summary>
    public class DateRangeFilteredHeader : FilteredHeader
    {
        private readonly Action notifyFilterAdjusted;

        private object filteredValue;

        public DateRangeFilteredHeader(string header, Action notifyFilterAdjusted) : base(header)
        {
            this.notifyFilterAdjusted = notifyFilterAdjusted;
        }

        /// <summary>
        /// A string value is reported as null. CleanFilter stores string.Empty here.
        /// </summary>
        public override object FilteredValue
        {
            get
            {
                if (filteredValue is string)
                {
                    return null;
                }

                if (filteredValue is DateRange dateRange && ShouldAdjustValues(dateRange.StartDate, dateRange.EndDate))
                {
                    filteredValue = new DateRange(dateRange.StartDate, dateRange.StartDate);
                    notifyFilterAdjusted?.Invoke();
                }

                return filteredValue;
            }

            set { SetProperty(ref filteredValue, value); }
        }
    }
}
