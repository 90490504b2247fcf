/*
 * Copies the text of each of the dialog's three password boxes into the matching ConfirmPin,
 * CurrentPin or NewPin property of the view model on every change. PasswordBox.Password is not a
 * dependency property, so it cannot be data-bound.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Modules.Kiosk.ViewModels.Dialog;

namespace ObdeVex.Modules.Kiosk.Views.Dialog
{
    /// <summary>
    /// The change-PIN dialog; the PINs typed into its password boxes go to its view model.
    /// </summary>
    public partial class ChangeSettingsPinDialogView : UserControl
    {
        public ChangeSettingsPinDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null while DataContext is unset or holds another type.
        /// </summary>
        private ChangeSettingsPinDialogViewModel ViewModel => DataContext as ChangeSettingsPinDialogViewModel;

        private void ConfirmPinBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // A change made while the view model is missing is dropped and is not copied over
            // later.
            if (ViewModel != null)
            {
                ViewModel.ConfirmPin = ConfirmPinBox.Password;
            }
        }

        private void CurrentPinBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.CurrentPin = CurrentPinBox.Password;
            }
        }

        private void NewPinBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.NewPin = NewPinBox.Password;
            }
        }
    }
}
