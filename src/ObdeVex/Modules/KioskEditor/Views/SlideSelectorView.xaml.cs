using System.Windows.Controls;

namespace ObdeVex.Modules.KioskEditor.Views
{
	/// <summary>
	/// The slide strip of the definition being edited.
	/// </summary>
	public partial class SlideSelectorView : UserControl
	{
		public SlideSelectorView()
		{
			InitializeComponent();
		}
	}
}
