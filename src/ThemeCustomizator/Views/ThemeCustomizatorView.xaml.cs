using System.Windows.Controls;

namespace ThemeCustomizator.Views
{
    /// <summary>
    /// The "Colors" settings page; its view model comes by the view-model naming convention.
    /// </summary>
    public partial class ThemeCustomizatorView : UserControl
    {
        public ThemeCustomizatorView()
        {
            InitializeComponent();
        }
    }
}
