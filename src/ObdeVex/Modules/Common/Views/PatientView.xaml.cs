/*
 * Patient view where a press on the background grid moves focus to the grid and collapses the
 * panel named expander.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ObdeVex.Modules.Common.Views
{
    public partial class PatientView : UserControl
    {
        public PatientView()
        {
            InitializeComponent();
            
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as UIElement)?.Focus();

            // FindLogicalNode searches this view's logical tree by name; if no node has that name,
            // or it is not an Expander, nothing is collapsed.
            if (LogicalTreeHelper.FindLogicalNode(this, "expander") is Expander panel)
                panel.IsExpanded = false;
        }
    }
}
