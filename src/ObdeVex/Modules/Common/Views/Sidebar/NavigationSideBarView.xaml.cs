using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Sidebar
{
    /// <summary>
    /// The sidebar's navigation: the settings button.
    /// </summary>
    public partial class NavigationSideBarView : UserControl
    {
        public NavigationSideBarView()
        {
            InitializeComponent();
        }
    }
}
