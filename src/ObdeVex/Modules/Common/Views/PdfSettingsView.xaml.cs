using System.Windows.Controls;
using Prism.Regions;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// The PDF settings page: the views of the PdfSettingsAddons region one below the other.
    /// </summary>
    [ViewSortHint("400")]
    public partial class PdfSettingsView : UserControl
    {
        public PdfSettingsView()
        {
            InitializeComponent();
        }
    }
}
