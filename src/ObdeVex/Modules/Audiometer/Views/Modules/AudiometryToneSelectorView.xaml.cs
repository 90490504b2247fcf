/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout; it
 * holds no logic or state of its own.
 */
using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views.Modules {
    /// <summary>
    /// Interaction logic for AudiometryToneSelectorView.xaml
    /// </summary>
    public partial class AudiometryToneSelectorView : UserControl {
        public AudiometryToneSelectorView() {
            InitializeComponent();
        }
    }
}
