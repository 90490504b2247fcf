using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views.Settings
{
	/// <summary>
	/// The PIN page that the kiosk editor puts among its preset settings; its view model (the kiosk's
	/// PinSettingsViewModel) comes by Prism's naming convention.
	/// </summary>
	public partial class PinSettingsView : UserControl
	{
		public PinSettingsView()
		{
			InitializeComponent();
		}
	}
}
