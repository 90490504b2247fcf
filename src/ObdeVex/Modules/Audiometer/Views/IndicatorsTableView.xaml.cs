using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The indicators of the main test: PTA, NIHL, PHL and SRT per ear.
    /// </summary>
    public partial class IndicatorsTableView : UserControl
    {
        public IndicatorsTableView()
        {
            InitializeComponent();
        }
    }
}
