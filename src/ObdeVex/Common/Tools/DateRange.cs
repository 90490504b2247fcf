/*
 * Holds optional start and end dates and round-trips them through a two-line string, with each
 * date in one invariant format and the two joined by CRLF.
 */
using System;
using System.Globalization;

namespace ObdeVex.Common.Tools
{

	/// <summary>
	/// Class to store date ranges. Only to use with filter by dates in Runs and Projects, do not use it for Hub
	/// </summary>

	public class DateRange
	{
		private const string dateFormat = "M/d/yyyy hh:mm:ss tt";
		private const string separator = "\r\n";

		private DateTime? endDate;

		private DateTime? startDate;

		public DateRange(DateTime? startDate, DateTime? endDate)
		{
			this.startDate = startDate;
			this.endDate = endDate;
		}

		public DateTime? EndDate
		{
			get { return endDate; }
		}

		public DateTime? StartDate
		{
			get { return startDate; }
		}

		public static DateRange FromString(string dateValuesToParse)
		{
			string[] splittedDatesValues = dateValuesToParse.Split(new string[] { separator }, StringSplitOptions.None);
			// Any part count other than two, such as text without the separator, gives the full
			// MinValue to MaxValue range.
			if (splittedDatesValues.Length == 2)
			{
				// An empty part becomes MinValue here and MaxValue for the end, while text not
				// matching dateFormat becomes null.
				DateTime? startDate = string.IsNullOrEmpty(splittedDatesValues[0]) ? DateTime.MinValue : ParseDateFromString(splittedDatesValues[0]);
				DateTime? endDate = string.IsNullOrEmpty(splittedDatesValues[1]) ? DateTime.MaxValue : ParseDateFromString(splittedDatesValues[1]);
				return new DateRange(startDate, endDate);
			}
			else
				return new DateRange(DateTime.MinValue, DateTime.MaxValue);
		}

		public override string ToString()
		{
			if (!startDate.HasValue && !endDate.HasValue)
			{
				return String.Empty;
			}
			else
			{
				// A null date leaves its part empty, so an end-only range reads back with MinValue
				// as its start.
				return startDate?.ToString(dateFormat, CultureInfo.InvariantCulture) + separator + endDate?.ToString(dateFormat, CultureInfo.InvariantCulture);
			}
		}

		private static DateTime? ParseDateFromString(string dateString)
		{
			DateTime result;
			if (!DateTime.TryParseExact(dateString, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
				return null;

			return result;
		}
	}
}
