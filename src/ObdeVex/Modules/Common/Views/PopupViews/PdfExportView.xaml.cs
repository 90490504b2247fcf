using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.PopupViews
{
    /// <summary>
    /// Exports a test's printout as a PDF.
    /// </summary>
    public partial class PdfExportView : UserControl
    {
        public PdfExportView()
        {
            InitializeComponent();
        }
    }
}
