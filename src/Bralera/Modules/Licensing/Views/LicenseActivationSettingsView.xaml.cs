using System.Windows.Controls;

namespace Bralera.Modules.Licensing.Views
{
    /// <summary>
    /// Its view model comes by Prism's naming convention.
    /// </summary>
    public partial class LicenseActivationSettingsView : UserControl
    {
        public LicenseActivationSettingsView()
        {
            InitializeComponent();
        }
    }
}
