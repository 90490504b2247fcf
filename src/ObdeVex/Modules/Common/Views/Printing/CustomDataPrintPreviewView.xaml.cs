using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Printing
{
    /// <summary>
    /// The printout header of the custom logo, header text and additional text.
    /// </summary>
    public partial class CustomDataPrintPreviewView : UserControl
    {
        public CustomDataPrintPreviewView()
        {
            InitializeComponent();
        }
    }
}
