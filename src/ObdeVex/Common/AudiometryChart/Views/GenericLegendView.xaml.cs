using System.Windows.Controls;

namespace ObdeVex.Common.AudiometryChart.Views
{
    /// <summary>
    /// The text of a generic curve's point (a GenericLegendViewModel), shown beside the point.
    /// </summary>
    public partial class GenericLegendView : UserControl
    {
        public GenericLegendView()
        {
            InitializeComponent();
        }
    }
}
