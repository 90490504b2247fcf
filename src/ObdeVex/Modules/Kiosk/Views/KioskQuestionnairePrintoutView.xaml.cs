using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Views
{
    /// <summary>
    /// The questionnaire page of the kiosk's print view.
    /// </summary>
    public partial class KioskQuestionnairePrintoutView : UserControl
    {
        public KioskQuestionnairePrintoutView()
        {
            InitializeComponent();
        }
    }
}
