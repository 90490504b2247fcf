using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The device connection indicator; a click opens the calibration settings.
    /// </summary>
    public partial class TeslaConnectionIndicatorView : UserControl
    {
        public TeslaConnectionIndicatorView()
        {
            InitializeComponent();
        }
    }
}
