using System.Windows.Controls;
using ObdeVex.Modules.Kiosk.Views;

namespace ObdeVex.Modules.KioskEditor.Views
{
	/// <summary>
	/// The editor's screen in ContentRegion. The slides in its strip and preview are the kiosk's own
	/// slide view models, shown with the kiosk's own slide templates (those of its HostView).
	/// </summary>
	public partial class EditorView : UserControl
	{
		public EditorView()
		{
			Resources.MergedDictionaries.Add(new HostView().Resources);
			InitializeComponent();
		}
	}
}
