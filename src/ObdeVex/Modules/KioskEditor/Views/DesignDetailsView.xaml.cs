using System.Windows.Controls;

namespace ObdeVex.Modules.KioskEditor.Views
{
	/// <summary>
	/// The definition's name and icon, a page of the preset settings.
	/// </summary>
	public partial class DesignDetailsView : UserControl
	{
		public DesignDetailsView()
		{
			InitializeComponent();
		}
	}
}
