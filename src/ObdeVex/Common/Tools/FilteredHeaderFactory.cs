using System.Collections.ObjectModel;

namespace ObdeVex.Common.Tools
{
	/// <summary>
	/// <see cref="FilteredHeaderFactory"/> is a class responsible to create all Filtered Headers.
	/// If you need to create a new Filtered Header, add a new method to this class.
	/// </summary>

	public class FilteredHeaderFactory
	{
		public FilteredHeader CreateDateTimeFilteredHeader(string header)
		{
			return new DateRangeFilteredHeader(header);
		}

		/// <summary>
		/// Each string becomes an unchecked item.
		/// </summary>
		public FilteredHeader CreateItemSourceFilteredHeader(string header, ObservableCollection<string> items)
		{
			return new ItemSourceFilteredHeader(header, items);
		}

		/// <summary>
		/// TextFilteredHeader is internal, so code outside this assembly can only get one through
		/// here.
		/// </summary>
		public FilteredHeader CreateTextFilteredHeader(string header)
		{
			return new TextFilteredHeader(header);
		}
	}
}
