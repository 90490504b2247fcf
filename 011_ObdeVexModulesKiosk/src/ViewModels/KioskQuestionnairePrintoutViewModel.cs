using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    /// <summary>
    /// Holds questionnaire answers for the printout. The constructor argument is not copied in, so
    /// the list starts empty.
    /// </summary>
    public class KioskQuestionnairePrintoutViewModel : BindableBase
    {
        private ObservableCollection<NameValuePair> questionnaireResults = new ObservableCollection<NameValuePair>();

        public KioskQuestionnairePrintoutViewModel(IEnumerable<KeyValuePair<string, string>> questionnaireResults)
        {
        }

        public ObservableCollection<NameValuePair> QuestionnaireResults
        {
            get => questionnaireResults;
            set => SetProperty(ref questionnaireResults, value);
        }
    }
}
