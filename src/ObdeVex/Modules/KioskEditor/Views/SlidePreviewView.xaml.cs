using System.Windows.Controls;

namespace ObdeVex.Modules.KioskEditor.Views
{
	/// <summary>
	/// The preview of the selected slide.
	/// </summary>
	public partial class SlidePreviewView : UserControl
	{
		public SlidePreviewView()
		{
			InitializeComponent();
		}
	}
}
