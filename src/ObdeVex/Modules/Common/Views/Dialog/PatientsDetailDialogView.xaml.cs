using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    /// <summary>
    /// Logica di interazione per PatientsDetailDialogView.xaml
    /// </summary>
    public partial class PatientsDetailDialogView : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined content; without InitializeComponent the view stays empty.
        /// </summary>
        public PatientsDetailDialogView()
        {
            InitializeComponent();
        }
    }
}
