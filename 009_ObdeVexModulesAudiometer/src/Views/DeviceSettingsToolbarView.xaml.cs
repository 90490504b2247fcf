using System;
using System.Windows.Controls;
using ObdeVex.Modules.Audiometer.ViewModels;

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
            PresenterModes.ItemsSource = Enum.GetValues(typeof(PresenterMode));
            WaveTypes.ItemsSource = Enum.GetValues(typeof(WaveType));
        }
    }
}
