/*
 * Code-behind for the sidebar session list control; it only loads the XAML layout, with no logic
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Model;
using Prism.Events;

namespace ObdeVex.Modules.Common.Views.Sidebar
{
    /// <summary>
    /// Interaction logic for SessionListView.xaml
    /// </summary>
    public partial class SessionListView : UserControl
    {
        public SessionListView()
        {
            this.InitializeComponent();
        }
    }
}
