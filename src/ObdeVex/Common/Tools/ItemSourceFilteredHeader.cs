using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObdeVex.Common.Tools
{
	/// <summary>
	/// <see cref="ItemSourceFilteredHeader"/> is a type of <see cref="FilteredHeader"/> who represents a DataGrid Column Header
	/// where you need to filter your values using a ComboBox with a CheckBox in
	/// each item. Also, it maintains the filtered values
	/// </summary>

	public class ItemSourceFilteredHeader : FilteredHeader
	{
		private ObservableCollection<StringKeyBooleanValuePair> items = new ObservableCollection<StringKeyBooleanValuePair>();

		private string itemSelected = string.Empty;

		public override string FilteredValue
		{
			get
			{
				// Reading has a side effect: ItemSelected is rewritten with the checked keys
				// joined by commas, raising PropertyChanged on every read.
				ItemSelected = string.Join(",", Items.Where(x => x.Value == true).Select(x => x.Key));
				return string.Join(Environment.NewLine, Items.Where(x => x.Value == true).Select(x => x.Key));
			}
			set
			{
				// Only a blank value clears the checks; other text is stored in ItemSelected
				// without checking any item.
				if (String.IsNullOrWhiteSpace(value))
				{
					foreach (var item in Items)
					{
						item.Value = false;
					}
				}

				ItemSelected = value;
			}
		}

		public ObservableCollection<StringKeyBooleanValuePair> Items
		{
			get { return items; }

			set
			{
				SetProperty(ref items, value);
			}
		}

		public string ItemSelected
		{
			get
			{
				return itemSelected;
			}

			set
			{
				SetProperty(ref itemSelected, value);
			}
		}

		internal ItemSourceFilteredHeader(string header, ObservableCollection<string> items) : base(header)
		{
			// A null collection throws here.
			foreach (var item in items)
			{
				Items.Add(new StringKeyBooleanValuePair(item, false));
			}
		}
	}
}
