using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The calibration page: the device calibration date and serial number, the reminder and the prohibition of tests on a device out of calibration.
    /// </summary>
    public partial class CalibrationSettingsView : UserControl
    {
        public CalibrationSettingsView()
        {
            InitializeComponent();
        }
    }
}
