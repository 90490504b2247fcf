using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.PopupViews
{
    /// <summary>
    /// The print preview of a test, with the printout options beside it.
    /// </summary>
    public partial class PrintPreviewView : UserControl
    {
        public PrintPreviewView()
        {
            InitializeComponent();
        }
    }
}
