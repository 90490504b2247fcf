using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views
{
    public partial class SettingsDialogView : UserControl
    {
        /// <summary>
        /// This view is only a ContentControl named SettingsDialogRegion, which holds other
        /// content.
        /// </summary>
        public SettingsDialogView()
        {
            InitializeComponent();
        }
    }
}
