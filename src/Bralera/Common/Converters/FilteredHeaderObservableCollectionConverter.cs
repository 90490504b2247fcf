namespace Bralera.Common.Converters
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Data;
    using ObdeVex.Common.Tools;

    /// <summary>
    /// This converter class takes a bound collection of FilteredHeader list and a header string parameter and returns
    /// the desired FilteredHeader from the collection.  This is useful to get a specific filter status from the filter
    /// status list for display in the UI.
    /// </summary>
    public class FilteredHeaderObservableCollectionConverter : IValueConverter
    {
        /// <summary>
        /// Returns the entry whose Header matches the string parameter exactly, or null when the
        /// value is not this collection type, the parameter is not a string, or nothing matches.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var coll = value as ObservableCollection<FilteredHeader>;
            if (coll != null)
            {
                var header = parameter as string;
                if (header != null)
                {
                    // With duplicate headers, the first one in the collection wins.
                    return coll.FirstOrDefault(x => x.Header == header);
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The result is a lookup for display only, so no way back is defined.
            throw new NotSupportedException();
        }
    }
}
