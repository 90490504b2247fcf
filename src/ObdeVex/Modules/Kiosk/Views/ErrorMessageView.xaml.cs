using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views
{
    /// <summary>
    /// Popup view of ErrorMessageViewModel.
    /// </summary>
    public partial class ErrorMessageView : UserControl
    {
        public ErrorMessageView()
        {
            InitializeComponent();
        }
    }
}
