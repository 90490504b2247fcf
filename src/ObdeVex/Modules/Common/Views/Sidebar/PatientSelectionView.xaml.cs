using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views.Sidebar
{
    /// <summary>
    /// The selected patient's name and id; a click opens the patient details or selector.
    /// </summary>
    public partial class PatientSelectionView : UserControl
    {
        public PatientSelectionView()
        {
            InitializeComponent();
        }
    }
}
