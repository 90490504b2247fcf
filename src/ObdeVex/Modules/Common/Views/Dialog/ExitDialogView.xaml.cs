/*
 * Code-behind for the exit dialog control; it only loads the XAML layout and holds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    /// <summary>
    /// Interaction logic for ExitDialogView.xaml
    /// </summary>
    public partial class ExitDialogView : UserControl
    {
        public ExitDialogView()
        {
            this.InitializeComponent();
        }
    }
}
