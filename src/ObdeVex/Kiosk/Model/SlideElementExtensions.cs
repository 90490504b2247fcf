/*
 * Stores every property as an invariant-culture string under key.ToString() and converts it back
 * on read. An enum member such as MainText therefore names the key, and numbers round-trip
 * whatever the UI culture is.
 */
using System;
using System.Globalization;

namespace ObdeVex.Kiosk.Model
{
    public static class SlideElementExtensions
    {
        public static void SetPropertyValue(this SlideElement target, object key, object value)
        {
            // For example, 1.5 is stored as "1.5", not "1,5", even under a culture that uses a
            // decimal comma.
            var transformedValue =
                (string) Convert.ChangeType(value, typeof(string), CultureInfo.InvariantCulture);

            if (target.Properties.ContainsKey(key.ToString()))
                target.Properties[key.ToString()] = transformedValue;
            else
                target.Properties.Add(key.ToString(), transformedValue);
        }

        public static bool TryGetPropertyValue<T>(this SlideElement target, object key,
            out T result)
        {
            if (!target.Properties.TryGetValue(key.ToString(), out var valueFromRecord))
            {
                result = default;
                return false;
            }

            result = default;
            try
            {
                // Enums are parsed by member name, because ChangeType cannot turn a string into an
                // enum. Any parse or conversion failure returns false and leaves result at its
                // default.
                if (typeof(T).IsEnum)
                    result = (T) Enum.Parse(typeof(T), valueFromRecord);
                else
                    result = (T) Convert.ChangeType(valueFromRecord,
                        typeof(T), CultureInfo.InvariantCulture);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
