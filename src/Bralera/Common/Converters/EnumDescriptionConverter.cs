namespace Bralera.Common.Converters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// This converter class is used to convert a enum value to a string to display in the UI for viewing and modifying.
    /// </summary>
    /// <remarks>
    /// You may specify a description via the DescriptionAttribute member descriptions in the enum.
    /// </remarks>
    public class EnumDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// This method gets the description of a given enumerated type.
        /// </summary>
        /// <param name="value">
        /// The value parameter passed in MUST be an enumerated type.
        /// This is the only place at the time of this coding you may specify a description for the UI.
        /// </param>
        /// <returns>The value or string represent the description of the enum provided.</returns>
        public static string GetEnumDescription(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Looks up the enum member named by the value; a value with no named member makes this
            // throw, and Convert then returns null.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            // Only the first DescriptionAttribute is used; without one the member name is shown.
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }

            return value.ToString();
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Non-enum input fails the cast and is caught, so the binding shows null rather
                // than raising.
                return GetEnumDescription((Enum)value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Descriptions are display-only; nothing is written back to the source.
            return string.Empty;
        }
    }
}
