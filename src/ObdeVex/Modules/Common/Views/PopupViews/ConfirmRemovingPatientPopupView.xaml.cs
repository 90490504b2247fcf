/*
 * Code-behind for a user control that asks for confirmation before a patient is removed; it only
 * loads its XAML.
 */
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.PopupViews
{
    /// <summary>
    /// Interaction logic for ConfirmRemovingPatientPopupView.xaml
    /// </summary>
    public partial class ConfirmRemovingPatientPopupView : UserControl
    {
        public ConfirmRemovingPatientPopupView()
        {
            InitializeComponent();
        }
    }
}
