/*
 * Help settings page that only loads its XAML; its sort hint decides its place among the other
 * settings pages.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Regions;

namespace ObdeVex.Modules.Common.Views
{
    [ViewSortHint("600")]
    public partial class HelpSettingsView : UserControl
    {
        public HelpSettingsView()
        {
            InitializeComponent();
        }
    }
}
