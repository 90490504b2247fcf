/*
 * Code-behind that only loads the popup's XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views.Settings
{
    /// <summary>
    /// Popup view of SettingsPinSecureViewModel.
    /// </summary>
    public partial class SettingsPINSecureView : UserControl
    {
        public SettingsPINSecureView()
        {
            // Loads the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
