/*
 * Static helpers for range checks, compact frequency labels, age from a birth date, reflection
 * over public properties, enum descriptions and recognizing a few numeric types. Once a frequency
 * reaches a thousand, its label uses the letter K in place of the decimal point. DateTime.MinValue
 * stands for an unknown birth date and gives an age of zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ObdeVex.Common.Tools
{
    public static class Utils
    {
        public static bool Between(this double num, double lower, double upper, bool inclusive = false)
        {
            // Exclusive by default: 5.Between(5, 10) is false, and true when inclusive is set.
            return inclusive
                        ? lower <= num && num <= upper
                        : lower < num && num < upper;
        }

        public static string FrequencyString(uint frequency)
        {
            string output;
            if (frequency < 1000)
            {
                output = frequency + "Hz";
            }
            else
            {
                // Invariant culture guarantees a dot as the separator, so the Replace below finds
                // it: 1500 gives "1.5" and then "1K5Hz", 2000 gives "2" and then "2KHz", and 999
                // gives "999Hz".
                output = (frequency / 1000.0).ToString(CultureInfo.InvariantCulture);
                if (output.Contains("."))
                {
                    output = output.Replace(".", "K") + "Hz";
                }
                else
                {
                    output += "KHz";
                }
            }
            return output;
        }

        public static string FrequencyStringShort(uint frequency)
        {
            string freq;
            if (frequency < 1000)
            {
                freq = frequency.ToString();
            }
            else
            {
                // Same rule without the unit: 1250 gives "1K25", and 3000 gives "3K".
                freq = (frequency / 1000.0).ToString(CultureInfo.InvariantCulture);
                if (freq.Contains("."))
                {
                    freq = freq.Replace(".", "K");
                }
                else
                {
                    freq += "K";
                }
            }
            return freq;
        }

        public static string FrequencyStringShort(double frequency)
        {
            string freq;
            if (frequency < 1000)
            {
                freq = frequency.ToString();
            }
            else
            {
                // Same conversion as the unsigned overload, applied to a double.
                freq = (frequency / 1000.0).ToString(CultureInfo.InvariantCulture);
                if (freq.Contains("."))
                {
                    freq = freq.Replace(".", "K");
                }
                else
                {
                    freq += "K";
                }
            }
            return freq;
        }

        public static int GetAge(DateTime birthTime)
        {
            if (IsDateOfBirthUnspecified(birthTime))
            {
                return DefaultUnspecifiedDateOfBirthAge;
            }

            // Takes the year difference and reduces it by one if this year's birthday has not come
            // yet: someone born ten years ago tomorrow first gets 10, birthTime is later than
            // today minus 10 years, so the result is 9.
            var age = DateTime.Today.Year - birthTime.Year;
            if (birthTime > DateTime.Today.AddYears(-age))
            {
                age--;
            }

            return age;
        }

        /// <summary>
        /// Gets the declared public properties for the provided type.
        /// Excludes the properties inherited from <see cref="System.Object"/>
        /// </summary>
        /// <example>
        /// <code>
        ///     var props = type.GetDeclaredPublicProperties();
        /// </code>
        /// </example>
        /// <param name="declaringType">The type to examine</param>
        /// <returns>An <see cref="Enumerable"/> of <see cref="PropertyInfo"/> that have <see cref="MethodInfo.IsPublic"/> set to true</returns>
        public static IEnumerable<PropertyInfo> GetDeclaredPublicProperties(this Type declaringType)
        {
            // GetProperties with no flags returns public instance and static properties, inherited
            // ones included; IsPublic then keeps those with a public accessor.
            var declared = declaringType.GetProperties().Where(item => item.IsPublic());
            var objectType = typeof(object).GetProperties().Where(item => item.IsPublic());

            // Except removes any property equal to one found on System.Object, and also drops
            // duplicates.
            return declared.Except(objectType);
        }

        public static string GetEnumDescriptionOrDefault(Enum value)
        {
            var attribs = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            // Returns null when the enum field has no Description attribute.
            return attribs?.FirstOrDefault()?.Description;
        }

        /// <summary>
        /// Determines whether [is numeric type] [the specified type].
        /// </summary>
        /// <example>
        ///     var isNumeric = IsNumericType(myNullableObject.GetType());
        /// </example>
        /// <param name="type">The type.</param>
        /// <returns><c>true</c> if [is numeric type] [the specified type]; otherwise, <c>false</c>.</returns>
        public static bool IsNumericType(Type type)
        {
            // Nullable.GetUnderlyingType returns null for a non-nullable type, and the set does
            // not contain null. Only int, uint, double, decimal and their nullable forms count, so
            // long or float give false.
            return NumericTypes.Contains(type) ||
                        NumericTypes.Contains(Nullable.GetUnderlyingType(type));
        }

        public static bool IsPublic(this PropertyInfo propertyInfo)
        {
            // Passing true to the accessor getters includes non-public accessors, so a property
            // with a public getter and a private setter still counts.
            return propertyInfo?.GetGetMethod(true)?.IsPublic == true
                        || propertyInfo?.GetSetMethod(true)?.IsPublic == true;
        }

        private static HashSet<Type> NumericTypes = new HashSet<Type> {
            typeof(int),
            typeof(uint),
            typeof(double),
            typeof(decimal)
        };
        public const int DefaultUnspecifiedDateOfBirthAge = 0;

        private static bool IsDateOfBirthUnspecified(DateTime dateOfBirth) => dateOfBirth == DateTime.MinValue;
    }
}
