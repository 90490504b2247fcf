using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The audiometry screen: ear selection, the commands, the tone audiograms or the speech chart,
    /// the indicators and the device toolbar.
    /// </summary>
    public partial class AudiometryView : UserControl
    {
        public AudiometryView()
        {
            InitializeComponent();
        }
    }
}
