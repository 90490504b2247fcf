using System;

namespace ObdeVex.Common.Tools
{
    /// <summary>
    /// Masking helpers that keep some original characters and replace the rest.
    /// </summary>
    public static class StringMaskingExtension
    {
        /// <summary>
        ///     Provides a string that has been masked with a specified number of characters at the beginning and end of the
        ///     string
        /// </summary>
        /// <returns>The mask.</returns>
        /// <param name="source">Source.</param>
        /// <param name="startOriginalChars">Beginning chars.</param>
        /// <param name="endOriginalChars">Ending chars.</param>
        /// <param name="mask">Mask.</param>
        public static string Mask(this string source, int startOriginalChars, int endOriginalChars, string mask)
        {
            if (startOriginalChars > source.Length)
            {
                throw new ArgumentException("Mask start index is greater that source length.");
            }

            if (endOriginalChars > source.Length)
            {
                throw new ArgumentException("Mask end index is greater that source length.");
            }

            if (startOriginalChars + endOriginalChars > source.Length)
            {
                throw new ArgumentException("Mask start and end counts together are greater that source length.");
            }

            // These checks compare each count, and the two counts added together, with the length.
            var start = source.Substring(0, startOriginalChars);
            var end = source.Substring(source.Length - endOriginalChars);
            return start + mask + end;
        }

        /// <summary>
        ///     Provides a string that has been masked with a specific character for a desired length at a desired starting point
        /// </summary>
        /// <returns>The mask.</returns>
        /// <param name="source">Source.</param>
        /// <param name="start">Start.</param>
        /// <param name="maskLength">Length of Mask.</param>
        /// <param name="maskCharacter">Mask character.</param>
        public static string Mask(this string source, int start, int maskLength, char maskCharacter)
        {
            if (maskLength > source.Length)
            {
                throw new ArgumentException("Mask length is greater than string length");
            }

            if (start + maskLength > source.Length)
            {
                throw new ArgumentException("Start position and mask length imply more characters than are present");
            }

            var masked = new string(maskCharacter, maskLength);
            // Turns the position-and-length form into "how many characters to keep at the end", as
            // the string overload expects.
            return source.Mask(start, source.Length - (start + masked.Length), masked);
        }
    }
}
