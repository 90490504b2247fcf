using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.PopupViews
{
    /// <summary>
    /// Shows a message with an OK button.
    /// </summary>
    public partial class MessagePopupView : UserControl
    {
        public MessagePopupView()
        {
            InitializeComponent();
        }
    }
}
