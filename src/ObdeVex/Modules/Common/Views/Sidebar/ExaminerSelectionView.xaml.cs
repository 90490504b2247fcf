using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Sidebar
{
    /// <summary>
    /// The examiner of the shown test; a click opens the examiner details.
    /// </summary>
    public partial class ExaminerSelectionView : UserControl
    {
        public ExaminerSelectionView()
        {
            InitializeComponent();
        }
    }
}
