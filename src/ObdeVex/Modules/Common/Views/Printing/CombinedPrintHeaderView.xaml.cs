/*
 * Code-behind for the combined print header control; it only loads the XAML layout and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Printing
{
    /// <summary>
    /// Interaction logic for CombinedPrintHeaderView.xaml
    /// </summary>
    public partial class CombinedPrintHeaderView : UserControl
    {
        public CombinedPrintHeaderView()
        {
            this.InitializeComponent();
        }
    }
}
