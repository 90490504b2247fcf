using System.Windows;

namespace ObdeVex.AudiometerApp
{
    /// <summary>
    /// The shell: Common's patient side bar, the module selectors, the audiometry screen and the
    /// popups over them.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }
    }
}
