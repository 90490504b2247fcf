using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views
{
    /// <summary>
    /// Shows the current slide of the kiosk; its view model comes by Prism's naming convention.
    /// </summary>
    public partial class HostView : UserControl
    {
        public HostView()
        {
            InitializeComponent();
        }
    }
}
