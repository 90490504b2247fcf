/*
 * Formats a numeric binding source as display text, showing positive infinity as "M", and parses
 * edited text back into a nullable double. On the way back, "M" or "m" becomes positive infinity,
 * blank text becomes null, and text that fails to parse is handed back unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Audiometer.Converters
{
    public class InfinityAsMNullableDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source yields an empty string, so the field shows nothing.
            var stringValue = string.Empty;
            if (value != null)
            {
                if (!Utils.IsNumericType(value.GetType()))
                {
                    throw new ArgumentException($@"converted value {value} must be numerical, is {value.GetType()}");
                }

                stringValue = (double)value == double.PositiveInfinity ? "M" : value.ToString();
            }
            return stringValue;
        }
    
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double? val = null;
            if(!(value is string))
            {
                throw new ArgumentException($@"converted value {value} must be string");
            }

            var strVal = value as string;
            try
            {
                // Empty or whitespace-only text skips parsing and returns null.
                if (!string.IsNullOrEmpty(strVal) && strVal.Trim().Length > 0)
                {
                    // Only these exact one-letter strings match; all other text goes to the double
                    // parser.
                    if (strVal == "M" || strVal == "m")
                    {
                        val = double.PositiveInfinity;
                    }
                    else
                    {
                        var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(double));
                        val = (double)converter.ConvertFrom(strVal);
                    }
                }
            }
            catch (Exception ex)
            {
                // The double converter wraps a FormatException from bad text such as "abc" in its
                // own exception, so the inner exception identifies a parse failure; any other
                // failure is rethrown.
                if(ex.InnerException != null && ex.InnerException is FormatException)
                {
                    return value;
                }
                throw;
            }
            return val;
        }
    }
}
