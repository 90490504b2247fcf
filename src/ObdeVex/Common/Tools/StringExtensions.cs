using System;

/// <summary>
///     This extension methods are meant for generic types and generic values
/// </summary>
namespace ObdeVex.Common.Tools
{
    /// <summary>
    /// Extension methods that operate on strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Parsing ignores case, so "red", "Red" and "RED" all give the same member.
        /// </summary>
        public static TEnum ToEnum<TEnum>(this string strEnumValue)
            where TEnum : struct
        {
            // Any parse failure, including a null or empty string, ends up in the throw below.
            if (!Enum.TryParse<TEnum>(strEnumValue, true, out var result))
            {
                throw new ArgumentOutOfRangeException($"Provided value {strEnumValue} does not exists in the {typeof(TEnum).Name}");
            }

            return result;
        }
    }
}
