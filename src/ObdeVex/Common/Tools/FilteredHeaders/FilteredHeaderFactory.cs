/*
 * Creates each kind of filtered header and returns it typed as the FilteredHeader base, so callers
 * handle every kind through FilteredValue, CleanFilter and PropertyChanged. Also defines
 * FilteredHeaderItem, a key and boolean pair with a read-only enabled flag.
 */
using System;
using System.Collections.ObjectModel;

namespace ObdeVex.Common.Tools.FilteredHeaders
{
    public class FilteredHeaderFactory
    {
        /// <summary>
        /// The callback is handed to the created header unchanged.
        /// </summary>
        public FilteredHeader CreateDateTimeFilteredHeader(string header, Action notifyFilterAdjusted)
        {
            return new DateRangeFilteredHeader(header, notifyFilterAdjusted);
        }

        /// <summary>
        /// The callback is the one DoubleRangeFilteredHeader invokes after it adjusts an inverted
        /// range.
        /// </summary>
        public FilteredHeader CreateDoubleRangeFilteredHeader(string header, Action notifyFilterAdjusted)
        {
            return new DoubleRangeFilteredHeader(header, notifyFilterAdjusted);
        }

        public FilteredHeader CreateLengthOfServiceFilteredHeader(string header)
        {
            return new LengthOfServiceFilterHeader(header);
        }

        public FilteredHeader CreatePtaRangeFilteredHeader(string header)
        {
            return new PtaRangeFilteredHeader(header);
        }

        /// <summary>
        /// The items collection is passed on as is, not copied here.
        /// </summary>
        public FilteredHeader CreateStaticItemSourceFilteredHeader(string header, ObservableCollection<string> items)
        {
            return new StaticItemSourceFilteredHeader(header, items);
        }

        public FilteredHeader CreateSuggestionItemsSourceFilteredHeader(string header, ObservableCollection<string> items)
        {
            return new SuggestionItemsSourceFilteredHeader(header, items);
        }

        public FilteredHeader CreateTextFilteredHeader(string header)
        {
            return new TextFilteredHeader(header);
        }
    }

    /// <summary>
    /// IsEnabled is fixed at construction, unlike Key and Value, which inherit change notification
    /// from the base pair.
    /// </summary>
    public class FilteredHeaderItem : StringKeyBooleanValuePair
    {
        public FilteredHeaderItem(string key, bool value, bool isEnabled = true)
            : base(key, value)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }
    }
}
