using System.Windows.Controls;

namespace ObdeVex.Modules.KioskEditor.Views
{
	/// <summary>
	/// The editor's menu: definitions (new, open, save) and the two settings popups.
	/// </summary>
	public partial class MenuView : UserControl
	{
		public MenuView()
		{
			InitializeComponent();
		}
	}
}
