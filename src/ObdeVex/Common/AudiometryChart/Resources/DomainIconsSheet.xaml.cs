/*
 * Code-behind for a user control whose XAML is loaded by InitializeComponent; it adds no logic of
 * its own.
 */
using System.Windows.Controls;

namespace ObdeVex.Common.AudiometryChart.Resources
{
    /// <summary>
    ///     Interaction logic for DomainIconsSheet.xaml
    /// </summary>
    public partial class DomainIconsSheet : UserControl
    {
        public DomainIconsSheet()
        {
            InitializeComponent();
        }
    }
}
