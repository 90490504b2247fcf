namespace ObdeVex.Common.Tools
{
	/// <summary>
	/// <see cref="TextFilteredHeader"/> is a type of <see cref="FilteredHeader"/> who represents a DataGrid Column Header
	/// where you need to filter your values. Also, it maintains the filtered values
	/// </summary>

	internal class TextFilteredHeader : FilteredHeader
	{
		private string filterText = string.Empty;

		public override string FilteredValue
		{
			get
			{
				return FilterText;
			}
			set
			{
				// Setting this raises PropertyChanged for FilterText, not FilteredValue, since the
				// name comes from the caller of SetProperty.
				FilterText = value;
			}
		}

		public string FilterText
		{
			get
			{
				return filterText;
			}

			set
			{
				SetProperty(ref filterText, value);
			}
		}

		internal TextFilteredHeader(string header) : base(header)
		{
		}
	}
}
