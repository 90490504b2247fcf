using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views
{
    /// <summary>
    /// Popup view of InformationPopupViewModel.
    /// </summary>
    public partial class InformationPopupView : UserControl
    {
        public InformationPopupView()
        {
            InitializeComponent();
        }
    }
}
