using System.Windows;
using System.Windows.Controls;
using ObdeVex.Modules.Common.ViewModels.Popups;

namespace ObdeVex.Modules.Common.Views.PopupViews
{
    /// <summary>
    /// Asks for the examiner's password. A password box cannot be bound, so each change is handed
    /// to the view model.
    /// </summary>
    public partial class ConfirmExaminerPasswordPopupView : UserControl
    {
        public ConfirmExaminerPasswordPopupView()
        {
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is ConfirmExaminerPasswordPopupViewModel viewModel)
            {
                viewModel.Password = PasswordBox.Password;
            }
        }
    }
}
