using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// The printout settings, shown in the PDF settings page.
    /// </summary>
    public partial class PrintoutSettingsView : UserControl
    {
        public PrintoutSettingsView()
        {
            InitializeComponent();
        }
    }
}
