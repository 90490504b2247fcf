using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The device toolbar: presenter mode and wave type of the manual tone.
    /// </summary>
    public partial class DeviceSettingsToolbarView : UserControl
    {
        public DeviceSettingsToolbarView()
        {
            InitializeComponent();
        }
    }
}
