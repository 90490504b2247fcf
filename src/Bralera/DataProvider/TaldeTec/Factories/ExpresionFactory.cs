/*
 * Turns a property name, its type and a raw filter value into the text of a filter expression.
 * GetExpresion picks a builder by exact type match: string, int, Gender and DateTime each get
 * their own form. Any other type, or a null type, falls back to name=value. A builder that finds
 * nothing usable returns an empty string.
 */
using System;
using System.Linq;
using ObdeVex.Common.Tools;
using System.Text;
using System.Text.RegularExpressions;

namespace Bralera.DataProvider.TaldeTec.Factories
{
    public static class ExpresionFactory
    {
        public static string GetExpresion(string translation,
            Type propertyType, string propertyName, string value)
        {
            var expresion = propertyName + "=" + value;

            // Types are compared by equality, so int? or DateTime? do not match and take the
            // name=value fallback.
            if (propertyType != null)
            {
                if (propertyType == typeof(string))
                {
                    return GetStringExpression(propertyName, value);
                }

                if (propertyType == typeof(int))
                {
                    return GetIntExpression(propertyName, value);
                }

                if (propertyType == typeof(Gender))
                {
                    return GetGenderExpression(propertyName, value);
                }

                if (propertyType == typeof(DateTime))
                {
                    return GetDateTimeExpression(propertyName, value);
                }
            }

            return expresion;
        }

        private static string GetDateTimeExpression(string propertyName, string value)
        {
            var dateRangeValues = DateRange.FromString(value);

            // Both bounds are inclusive, and each date is placed inside DateTime("...") as the
            // text string.Format gives it.
            return string.Format("{0} >= DateTime(\"{1}\") and {2} <= DateTime(\"{3}\")",
                propertyName, dateRangeValues.StartDate, propertyName, dateRangeValues.EndDate);
        }

        private static string GetGenderExpression(string propertyName, string value)
        {
            var sb = new StringBuilder();

            // Each line of value is one candidate. Enum.TryParse ignores case and also accepts
            // numeric text, and lines that do not parse are dropped.
            var fragments = value.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            sb.Append("(");

            for (var i = 0; i < fragments.Length; i++)
            {
                if (Enum.TryParse(fragments[i], true, out Gender gender))
                {
                    // Length is 1 after the opening parenthesis, so only the second and later
                    // terms get " OR ". Two parsed lines give (P=a OR P=b), where a and b are the
                    // enum's integer values.
                    if (sb.Length > 1)
                    {
                        sb.Append(" OR ");
                    }

                    sb.Append(string.Format("{0}={1}", propertyName, (int)gender));
                }
            }

            sb.Append(")");

            // Only "()" has length 2, which means no line parsed.
            if (sb.Length <= 2)
                return string.Empty;

            return sb.ToString();
        }

        private static string GetIntExpression(string propertyName, string value)
        {
            // Strips every character except digits, e.g. "a12b3" gives "12" followed by "3", which
            // is "123".
            var validDigitRegex = Regex.Replace(value, @"[^\d]+", string.Empty);

            if (string.IsNullOrWhiteSpace(validDigitRegex))
                return string.Empty;

            return propertyName + "=" + validDigitRegex;
        }

        private static string GetStringExpression(string propertyName, string value)
        {
            // Both the property and the value are lowercased, which makes the prefix match ignore
            // case; for example, "Ab" gives Name.ToLower().StartsWith("ab").
            return propertyName + ".ToLower().StartsWith(\"" + EscapeStringLiteral(value.ToLowerInvariant()) + "\")";
        }

        private static string EscapeStringLiteral(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again: a"b becomes a\"b.
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
