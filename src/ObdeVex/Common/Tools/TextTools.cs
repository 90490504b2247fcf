/*
 * Static string helpers for casing, whitespace cleanup, splitting and validating e-mail addresses,
 * and checking that text contains only number characters.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace ObdeVex.Common.Tools
{
    public static class TextTools
    {
        /// <summary>
        /// Matches any run of characters other than digits, dot and minus.
        /// </summary>
        private static readonly Regex onlyDigitRegex = new Regex("[^0-9.-]+");
        private const char emailSeparator = '@';

        public static string GetAsPascalCase(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var firstLetter = text[0];
            var text1 = text.Remove(0, 1).ToLower();
            // Only the first character is upper-cased and all the rest lower-cased: "hELLO wORLD"
            // gives "Hello world".
            return $"{char.ToUpper(firstLetter)}{text1}";
        }

        public static string GetProviderFromEmail(string email)
        {
            if (!email.Contains(emailSeparator.ToString()))
            {
                return string.Empty;
            }

            return $"{emailSeparator}{email.Split(emailSeparator)[1]}";
        }

        public static string GetUsernameFromEmail(string email)
        {
            // Without a separator the whole string is returned.
            return email.Split(emailSeparator)[0];
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                // The MailAddress constructor throws on text it cannot parse, and any exception
                // counts as invalid.
                var addr = new MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string NormalizeAndPascalCase(string text)
        {
            // Extra spaces are removed before casing, so "  jOHN   smith " gives "John smith".
            return GetAsPascalCase(RemoveExtraSpaces(text));
        }

        public static string RemoveExtraSpaces(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            var stringBuilder = new StringBuilder();
            var isWhitespace = false;
            // Each run of whitespace, including tabs and line breaks, becomes one space, and Trim
            // then drops a leading or trailing one: "a \t\n b" gives "a b".
            foreach (var character in text)
            {
                if (char.IsWhiteSpace(character))
                {
                    if (!isWhitespace)
                    {
                        stringBuilder.Append(' ');
                        isWhitespace = true;
                    }
                }
                else
                {
                    stringBuilder.Append(character);
                    isWhitespace = false;
                }
            }
            return stringBuilder.ToString().Trim();
        }

        public static string RemoveWhitespaces(string text)
        {
            return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        public static bool TextIncludeOnlyDigits(string text)
        {
            // True when no disallowed character is present, so "" and "-1.5" pass while "1e3" and
            // "1,5" fail; where the signs and dots appear is not checked.
            return !onlyDigitRegex.IsMatch(text);
        }
    }
}
