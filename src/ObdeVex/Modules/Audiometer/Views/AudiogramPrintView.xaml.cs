using System.Windows.Controls;

namespace ObdeVex.Modules.Audiometer.Views
{
    /// <summary>
    /// The printed audiogram page: both ears, the speech chart and the indicators, bound to an
    /// AudiogramPrintViewModel.
    /// </summary>
    public partial class AudiogramPrintView : UserControl
    {
        public AudiogramPrintView()
        {
            InitializeComponent();
        }
    }
}
