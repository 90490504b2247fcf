using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The automatic-test page: test frequencies, pass count, levels, method and noise pause.
    /// </summary>
    public partial class AudiometryAutoTestSettingsView : UserControl
    {
        public AudiometryAutoTestSettingsView()
        {
            InitializeComponent();
        }
    }
}
