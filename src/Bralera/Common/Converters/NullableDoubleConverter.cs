/*
 * Formats numbers as display text and parses edited text back into a nullable double. Convert maps
 * null to an empty string and throws for types that Utils.IsNumericType rejects. ConvertBack turns
 * blank text into null, parses other text with the double TypeConverter, and returns badly
 * formatted text unchanged.
 */
namespace Bralera.Common.Converters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Data;
    using ObdeVex.Common.Tools;

    /// <summary>
    /// This converter class takes a double/numeric value, or a null value, and converts it to a string
    /// that's suitable for viewing and editing in a UI.
    /// </summary>
    public class NullableDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string propStr = string.Empty;
            if (value != null)
            {
                if (!Utils.IsNumericType(value.GetType()))
                {
                    throw new ArgumentException(string.Format("converted value {0} must be numerical, is {1}", value, value.GetType()));
                }

                propStr = value.ToString();
            }

            return propStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double? result = null;
            // A null value also fails this test, so ConvertBack throws rather than returning null.
            if (!(value is string))
            {
                throw new ArgumentException(string.Format("converted value {0} must be string", value));
            }

            var strval = value as string;
            try
            {
                // Whitespace-only text such as "  " skips parsing, leaving result null, so
                // clearing the field clears the value.
                if (!string.IsNullOrEmpty(strval) && strval.Trim().Length > 0)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(typeof(double));
                    result = (double)converter.ConvertFrom(strval);
                }
            }
            catch (Exception e)
            {
                // Text like "1.2x" raises a wrapping exception whose inner exception is a
                // FormatException; only that case returns the typed string, and every other
                // failure is rethrown.
                if ((e.InnerException != null) && (e.InnerException is FormatException))
                {
                    return value;
                }

                throw;
            }

            return result;
        }
    }
}
