using System.Windows;
using System.Windows.Controls;
using ObdeVex.Modules.Common.ViewModels;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    /// <summary>
    /// Interaction logic for ExaminerDetailsDialogView.xaml
    /// </summary>
    public partial class ExaminerDetailsDialogView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; without it the dialog renders empty.
        /// </summary>
        public ExaminerDetailsDialogView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Password boxes cannot be bound, so each change is handed to the view model.
        /// </summary>
        private void NewPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ExaminerDetailsViewModel viewModel)
            {
                viewModel.NewPassword = this.NewPasswordBox.Password;
                viewModel.NewPasswordConfirmation = this.NewPasswordConfirmationBox.Password;
            }
        }
    }
}
