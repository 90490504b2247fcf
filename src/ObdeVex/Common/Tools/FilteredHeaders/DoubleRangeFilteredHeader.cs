/*
 * Keeps a numeric range filter both as two text inputs and as a DoubleRange stored in
 * FilteredValue. Clearing either text input sets the matching bound of that range to null. Reading
 * FilteredValue corrects a range whose lower bound exceeds its upper bound, then calls the
 * callback passed to the constructor. In both cases the bound that changes is the one whose text
 * was set most recently, as recorded in lastModifiedPropertyName.
 */
using System;

namespace ObdeVex.Common.Tools.FilteredHeaders
{
    public class DoubleRangeFilteredHeader : FilteredHeader
    {
        /// <summary>
        /// Optional callback run after an inverted range has been adjusted; it may be null.
        /// </summary>
        private readonly Action notifyFilterAdjusted;

        private string doubleRangeFrom;
        private string doubleRangeTo;
        private object filteredValue;
        /// <summary>
        /// Name of the text property set last; it decides which bound ModifyDoubleRange changes.
        /// </summary>
        private string lastModifiedPropertyName;

        public DoubleRangeFilteredHeader(string header, Action notifyFilterAdjusted) : base(header)
        {
            this.notifyFilterAdjusted = notifyFilterAdjusted;
        }

        public string DoubleRangeFrom
        {
            get { return doubleRangeFrom; }

            set
            {
                SetProperty(ref doubleRangeFrom, value);
                lastModifiedPropertyName = nameof(DoubleRangeFrom);
                if (string.IsNullOrEmpty(value))
                {
                    ClearDoubleRangeThreshold();
                }
            }
        }

        public string DoubleRangeTo
        {
            get { return doubleRangeTo; }

            set
            {
                SetProperty(ref doubleRangeTo, value);
                lastModifiedPropertyName = nameof(DoubleRangeTo);
                if (string.IsNullOrEmpty(value))
                {
                    ClearDoubleRangeThreshold();
                }
            }
        }

        public override object FilteredValue
        {
            get
            {
                // CleanFilter stores string.Empty here, so a cleared filter reads as null.
                if (filteredValue is string)
                {
                    return null;
                }

                var doubleRange = filteredValue as DoubleRange;
                // Reading the value can change it: with From 5 and To 3, the bound set last is
                // moved onto the other one before the value is returned, and the text properties
                // are updated too.
                if (doubleRange != null && ShouldAdjustValues(doubleRange.From, doubleRange.To))
                {
                    AdjustValuesAndNotify();
                }

                return filteredValue;
            }

            set { SetProperty(ref filteredValue, value); }
        }

        void AdjustValuesAndNotify()
        {
            var doubleRange = filteredValue as DoubleRange;
            if (doubleRange != null)
            {
                ModifyDoubleRange(doubleRange, true);
                DoubleRangeTo = doubleRange.To.ToString();
                DoubleRangeFrom = doubleRange.To.ToString();
            }
            notifyFilterAdjusted?.Invoke();
        }

        void ClearDoubleRangeThreshold()
        {
            var doubleRange = filteredValue as DoubleRange;
            if (doubleRange != null)
            {
                ModifyDoubleRange(doubleRange, false);
            }
        }

        /// <summary>
        /// With adjustingValue true, the other bound is copied onto the last modified one; with
        /// false, the last modified one becomes null. If no text property has been set yet, nothing
        /// changes.
        /// </summary>
        void ModifyDoubleRange(DoubleRange doubleRange, bool adjustingValue)
        {
            switch (lastModifiedPropertyName)
            {
                case nameof(DoubleRangeFrom):
                    doubleRange.From = adjustingValue ? doubleRange.To : default(double?);
                    break;
                case nameof(DoubleRangeTo):
                    doubleRange.To = adjustingValue ? doubleRange.From : default(double?);
                    break;
            }
        }
    }
}
