using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views
{
    /// <summary>
    /// Its view model comes by Prism's naming convention.
    /// </summary>
    public partial class DefinitionSelectorView : UserControl
    {
        public DefinitionSelectorView()
        {
            InitializeComponent();
        }
    }
}
