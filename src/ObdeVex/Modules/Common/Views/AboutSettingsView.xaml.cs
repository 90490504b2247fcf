/*
 * Code-behind for the About settings view; ViewSortHint "700" orders it among views sharing its
 * region.
 */
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// Interaction logic for AboutSettingsView.xaml
    /// </summary>
    [ViewSortHint("700")]
    public partial class AboutSettingsView : UserControl
    {
        public AboutSettingsView()
        {
            InitializeComponent();
        }

    }
}
