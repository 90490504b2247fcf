/*
 * Code-behind for a WPF user control that loads its XAML layout and, whenever its visibility
 * changes while its own Visibility property is Visible, moves keyboard focus onto itself so key
 * input goes to this view.
 */
using ObdeVex.Common.AudiometryChart.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObdeVex.Modules.Audiometer.Views {
    /// <summary>
    /// Interaction logic for SpeechTestResultView.xaml
    /// </summary>
   // ReSharper disable once UnusedMember.Global
    public partial class SpeechTestResultView : UserControl {
        public SpeechTestResultView() {
            InitializeComponent();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (Visibility == Visibility.Visible) {
                Keyboard.Focus(this);
            }
        }
    }
}
