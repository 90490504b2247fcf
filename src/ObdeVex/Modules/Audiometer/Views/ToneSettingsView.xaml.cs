using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The tone settings page: PTA frequencies, extended-range notice, simple display, touch control.
    /// </summary>
    public partial class ToneSettingsView : UserControl
    {
        public ToneSettingsView()
        {
            InitializeComponent();
        }
    }
}
