namespace Bralera.Common.Converters
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using ObdeVex.Common.Tools;

    /// <summary>
    /// This converter class takes an observable collection of StringKeyBooleanValuePair list and a key string parameter and returns
    /// Visible or Collapsed based on the value of StringKeyBooleanValuePair with the given key.  It's a lot of gymnastics to get the
    /// result, but there is no simpler way to do it.
    /// This is useful to show or hide portions of the GUI based on the presence/value of certain elements in the collection.
    /// </summary>
    public sealed class KeyValueCollectionBasedVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Returns Visible only when the entry for the key exists and is true; the key must be
        /// passed as a string parameter.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var coll = value as ObservableCollection<StringKeyBooleanValuePair>;
            if (coll != null)
            {
                var paramString = parameter as string;
                if (paramString != null)
                {
                    // The first entry for the key decides when keys repeat.
                    var pair = coll.FirstOrDefault(x => x.Key == paramString);
                    if (pair != null && pair.Value)
                    {
                        return Visibility.Visible;
                    }

                    // A false flag or a missing key collapses the element, so it takes no layout space.
                    return Visibility.Collapsed;
                }
            }

            // A missing collection or a non-string parameter yields null rather than a Visibility.
            return null;
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visibility changes never write back to the flag collection.
            return Binding.DoNothing;
        }
    }
}
