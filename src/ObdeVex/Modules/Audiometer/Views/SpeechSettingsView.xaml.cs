using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The speech settings page: the four norm curves, the 50% discrimination line and the norm visibility.
    /// </summary>
    public partial class SpeechSettingsView : UserControl
    {
        public SpeechSettingsView()
        {
            InitializeComponent();
        }
    }
}
