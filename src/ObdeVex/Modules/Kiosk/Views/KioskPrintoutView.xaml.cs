using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views
{
    /// <summary>
    /// The results page of the kiosk's print view.
    /// </summary>
    public partial class KioskPrintoutView : UserControl
    {
        public KioskPrintoutView()
        {
            InitializeComponent();
        }
    }
}
