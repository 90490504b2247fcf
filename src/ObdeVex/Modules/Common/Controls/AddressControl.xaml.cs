using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Controls
{
    /// <summary>
    /// Edits the address that is its DataContext.
    /// </summary>
    public partial class AddressControl : UserControl
    {
        public AddressControl()
        {
            InitializeComponent();
        }
    }
}
