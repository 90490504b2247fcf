using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    /// <summary>
    /// Holds questionnaire answers for the printout, one question and answer pair each, in the
    /// order given.
    /// </summary>
    public class KioskQuestionnairePrintoutViewModel : BindableBase
    {
        private ObservableCollection<NameValuePair> questionnaireResults = new ObservableCollection<NameValuePair>();

        public KioskQuestionnairePrintoutViewModel(IEnumerable<KeyValuePair<string, string>> questionnaireResults)
        {
            QuestionnaireResults.AddRange(questionnaireResults.Select(result => new NameValuePair { Name = result.Key, Value = result.Value }));
        }

        public ObservableCollection<NameValuePair> QuestionnaireResults
        {
            get => questionnaireResults;
            set => SetProperty(ref questionnaireResults, value);
        }
    }
}
