/*
 * Code-behind for a UserControl that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    public partial class StripSettingsDialogView : UserControl
    {
        public StripSettingsDialogView()
        {
            InitializeComponent();
        }
    }
}
