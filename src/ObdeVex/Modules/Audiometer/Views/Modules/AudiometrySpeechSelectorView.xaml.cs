using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views.Modules {
    /// <summary>
    /// Interaction logic for AudiometrySpeechSelectorView.xaml
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public partial class AudiometrySpeechSelectorView : UserControl {
        /// <summary>
        /// No logic here; the XAML holds only the speech module toggle button.
        /// </summary>
        public AudiometrySpeechSelectorView() {
            InitializeComponent();
        }
    }
}
