/*
 * Holds an optional start date and an optional end date, and converts them to and from one text
 * form where the two dates are joined by a carriage return and line feed. FromString splits that
 * text and parses each part. Text written by ToString can therefore be read back into the same
 * range, provided the same culture is used both times.
 */
using System;

namespace ObdeVex.Common.Tools.FilteredHeaders
{
    public class DateRange
    {
        /// <summary>
        /// Separator between the start part and the end part, used by both ToString and FromString.
        /// </summary>
        const string separator = "\r\n";

        readonly DateTime? endDate;
        readonly DateTime? startDate;

        public DateRange(DateTime? startDate, DateTime? endDate)
        {
            this.startDate = startDate;
            this.endDate = endDate;
        }

        /// <summary>
        /// Leaves both dates null, so the resulting range reports IsEmpty.
        /// </summary>
        DateRange()
        {
        }

        public DateTime? EndDate => endDate;

        public bool IsEmpty => !(startDate.HasValue || endDate.HasValue);

        public DateTime? StartDate => startDate;

        public static DateRange FromString(string dateValuesToParse)
        {
            if (string.IsNullOrEmpty(dateValuesToParse))
            {
                return new DateRange();
            }

            // StringSplitOptions.None keeps empty parts, so "date\r\n" yields two parts with an
            // empty second one, and ParseDateFromString turns that into a null end date.
            var splitedOutput = dateValuesToParse.Split(new string[] {
                separator
            }, StringSplitOptions.None);

            if (splitedOutput.Length == 1)
            {
                return new DateRange(ParseDateFromString(splitedOutput[0]), null);
            }
            else if (splitedOutput.Length == 2)
            {
                return new DateRange(ParseDateFromString(splitedOutput[0]),
                    ParseDateFromString(splitedOutput[1]));
            }
            // Three or more parts do not form a range, so the result is an empty range rather than
            // an error.
            return new DateRange();

        }

        public override string ToString()
        {
            if (startDate == null && endDate == null)
            {
                return string.Empty;
            }

            // A null nullable prints as an empty string, so a range with only a start date becomes
            // the start text followed by the separator.
            return startDate.ToString() + separator + endDate.ToString();
        }

        static DateTime? ParseDateFromString(string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                return null;
            }

            // Parses with the current culture; text that does not parse becomes null instead of
            // throwing.
            if (DateTime.TryParse(dateString, out var date))
            {
                return date;
            }
            return null;
        }
    }
}
