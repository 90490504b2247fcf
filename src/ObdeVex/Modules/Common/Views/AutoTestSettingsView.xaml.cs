using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// Its view model comes by Prism's naming convention.
    /// </summary>
    public partial class AutoTestSettingsView : UserControl
    {
        public AutoTestSettingsView()
        {
            InitializeComponent();
        }
    }
}
