using System.Windows.Controls;

namespace ObdeVex.Modules.KioskEditor.Views.Popups
{
	/// <summary>
	/// The popup of the preview's target screen (resolution and scale); its view model is the slide
	/// preview settings view model.
	/// </summary>
	public partial class DpiControllerView : UserControl
	{
		public DpiControllerView()
		{
			InitializeComponent();
		}
	}
}
