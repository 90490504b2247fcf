using System.Windows.Controls;

namespace ObdeVex.Modules.KioskEditor.Views
{
	/// <summary>
	/// Marks the start screen's logo size over the preview.
	/// </summary>
	public partial class MainLogoSizePreviewView : UserControl
	{
		public MainLogoSizePreviewView()
		{
			InitializeComponent();
		}
	}
}
