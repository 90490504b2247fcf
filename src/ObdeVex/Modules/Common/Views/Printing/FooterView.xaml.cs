using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Printing
{
    /// <summary>
    /// The printout footer: page number / number of pages.
    /// </summary>
    public partial class FooterView : UserControl
    {
        public FooterView()
        {
            InitializeComponent();
        }
    }
}
