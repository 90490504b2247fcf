using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Dialog
{
    /// <summary>
    /// Interaction logic for ExaminerDetailsDialogView.xaml
    /// </summary>
    public partial class ExaminerDetailsDialogView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; without it the dialog renders empty.
        /// </summary>
        public ExaminerDetailsDialogView()
        {
            this.InitializeComponent();
        }
    }
}
