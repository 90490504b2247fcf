using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views.PatientForm
{
    /// <summary>
    /// Popup view of DecisionPopupViewModel.
    /// </summary>
    public partial class DecisionPopupView : UserControl
    {
        public DecisionPopupView()
        {
            InitializeComponent();
        }
    }
}
