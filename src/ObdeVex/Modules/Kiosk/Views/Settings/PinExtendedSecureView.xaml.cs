/*
 * Exposes PinToCheck as a dependency property, so it can be bound in XAML, and pushes each new
 * value into the view model when it changes.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Modules.Kiosk.ViewModels.Settings;

namespace ObdeVex.Modules.Kiosk.Views.Settings
{
    /// <summary>
    /// The PIN check of a guarded settings action; PinToCheck is handed to its view model.
    /// </summary>
    public partial class PinExtendedSecureView : UserControl
    {
        /// <summary>
        /// The default is null. OnPinToCheckChanged runs only when the value actually changes, so
        /// setting the same PIN again pushes nothing.
        /// </summary>
        public static readonly DependencyProperty PinToCheckProperty = DependencyProperty.Register(nameof(PinToCheck), typeof(string), typeof(PinExtendedSecureView), new PropertyMetadata(default(string), OnPinToCheckChanged));

        public PinExtendedSecureView()
        {
            InitializeComponent();
        }

        public string PinToCheck
        {
            get => (string)GetValue(PinToCheckProperty);
            set => SetValue(PinToCheckProperty, value);
        }

        /// <summary>
        /// Forwards the value only if DataContext already holds a PinExtendedSecureViewModel. A
        /// value set before the DataContext is assigned does not reach the view model.
        /// </summary>
        private static void OnPinToCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((FrameworkElement)d).DataContext is PinExtendedSecureViewModel viewModel)
            {
                viewModel.PinToCheck = (string)e.NewValue;
            }
        }
    }
}
