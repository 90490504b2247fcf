using System.Windows;

namespace ObdeVex.KioskEditorApp
{
    /// <summary>
    /// The shell: ContentRegion, which the editor module fills with its editor, and over it the
    /// popup presenter of the Common module.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }
    }
}
