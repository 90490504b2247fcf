using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ObdeVex.Common.Tools
{
	/// <summary>
	/// <see cref="FilteredHeader"/> is a class to represent the headers in a generic DataGrid with filtering capabilities.
	/// </summary>

	public abstract class FilteredHeader : INotifyPropertyChanged
	{
		private string header;

		public abstract string FilteredValue { get; set; }

		public FilteredHeader(string header)
		{
			this.header = header;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public string Header
		{
			get { return header; }
			set { SetProperty(ref header, value); }
		}

		/// <summary>
		/// Set the FilterText to empty and can be overwritten by the children classes who extend this base class.
		/// </summary>
		public virtual void CleanFilter()
		{
			// Derived setters decide what an empty value means.
			FilteredValue = string.Empty;
		}

		/// <summary>
		/// Assigns and raises PropertyChanged on every call, even when the value is unchanged, and
		/// always returns true. CallerMemberName names the calling property.
		/// </summary>
		protected bool SetProperty<T>(ref T target, T value, [CallerMemberName] string propertyName = "")
		{
			target = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			return true;
		}
	}
}
