/*
 * Formats a numeric binding source as its plain string form and parses edited text back into a
 * nullable double, giving null for blank text and handing back unparseable text unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Audiometer.Converters
{
    public class NullableDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source shows as an empty string, mirroring the blank-to-null mapping in
            // ConvertBack.
            var stringValue = string.Empty;
            if (value != null)
            {
                if (!Utils.IsNumericType(value.GetType()))
                {
                    throw new ArgumentException($@"converted value {value} must be numerical, is {value.GetType()}");
                }
                stringValue = value.ToString();
            }
            return stringValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double? val = null;
            // A null value is not a string, so it also throws here.
            if (!(value is string))
            {
                throw new ArgumentException($@"converted value {value} must be string");
            }

            var strVal = value as string;

            try
            {
                if(!string.IsNullOrEmpty(strVal) && strVal.Trim().Length > 0)
                {
                    var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(double));
                    val = (double) converter.ConvertFrom(strVal);
                }
            }
            catch (Exception ex)
            {
                // A malformed entry like "1.2.3" surfaces as a FormatException wrapped by the
                // double converter; only that case returns the raw text, and other errors
                // propagate.
                if (ex.InnerException != null && ex.InnerException is FormatException)
                {
                    return value;
                }
                throw;
            }

            return val;
        }
    }
}
