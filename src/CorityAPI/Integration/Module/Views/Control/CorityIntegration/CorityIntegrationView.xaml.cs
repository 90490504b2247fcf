using System.Windows.Controls;

namespace CorityAPI.Integration.Module.Views.Control.CorityIntegration
{
    /// <summary>
    /// A navigation target of ContentRegion; the module registers it with its view model.
    /// </summary>
    public partial class CorityIntegrationView : UserControl
    {
        public CorityIntegrationView()
        {
            InitializeComponent();
        }
    }
}
