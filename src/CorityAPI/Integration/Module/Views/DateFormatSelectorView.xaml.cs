using System.Windows.Controls;

namespace CorityAPI.Integration.Module.Views
{
    /// <summary>
    /// Its view model comes by Prism's naming convention.
    /// </summary>
    public partial class DateFormatSelectorView : UserControl
    {
        public DateFormatSelectorView()
        {
            InitializeComponent();
        }
    }
}
