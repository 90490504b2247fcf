using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The settings shared by the tone and speech pages: layout, icon set, audiobands, OSHA, bands and the NIHL, PHL and HSE indicators.
    /// </summary>
    public partial class CommonAudiometrySettingsView : UserControl
    {
        public CommonAudiometrySettingsView()
        {
            InitializeComponent();
        }
    }
}
