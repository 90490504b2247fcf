using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views.Settings
{
    /// <summary>
    /// Its view model comes by Prism's naming convention.
    /// </summary>
    public partial class PinInSettingsView : UserControl
    {
        public PinInSettingsView()
        {
            InitializeComponent();
        }
    }
}
