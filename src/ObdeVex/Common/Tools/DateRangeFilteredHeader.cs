using System;

namespace ObdeVex.Common.Tools
{
	/// <summary>
	/// <see cref="DateRangeFilteredHeader"/> is a type of <see cref="FilteredHeader"/> who represents a DataGrid Column Header
	/// filtered by a start and an end date. Its filtered value is the <see cref="DateRange"/> text.
	/// </summary>

	public class DateRangeFilteredHeader : FilteredHeader
	{
		private DateTime? endDate;

		private DateTime? startDate;

		public override string FilteredValue
		{
			get
			{
				return new DateRange(startDate, endDate).ToString();
			}
			set
			{
				DateRange dateRange = string.IsNullOrEmpty(value) ? new DateRange(null, null) : DateRange.FromString(value);
				StartDate = dateRange.StartDate;
				EndDate = dateRange.EndDate;
			}
		}

		public DateTime? EndDate
		{
			get { return endDate; }
			set { SetProperty(ref endDate, value); }
		}

		public DateTime? StartDate
		{
			get { return startDate; }
			set { SetProperty(ref startDate, value); }
		}

		internal DateRangeFilteredHeader(string header) : base(header)
		{
		}
	}
}
