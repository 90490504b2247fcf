using System.Windows;

namespace CorityAPI.Integration.App
{
    /// <summary>
    /// The shell: one ContentRegion that the module's views are navigated into.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }
    }
}
