using System.Windows.Controls;

namespace ObdeVex.Modules.KioskEditor.Views
{
	/// <summary>
	/// The property grid of the selected slide.
	/// </summary>
	public partial class SlidePropertiesView : UserControl
	{
		public SlidePropertiesView()
		{
			InitializeComponent();
		}
	}
}
