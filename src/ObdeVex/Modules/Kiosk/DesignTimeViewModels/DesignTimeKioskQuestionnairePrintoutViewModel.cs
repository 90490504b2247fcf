/*
 * Passes three fixed question-and-answer pairs to the questionnaire printout base class as its
 * results.
 */
using System.Collections.Generic;

using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeKioskQuestionnairePrintoutViewModel : KioskQuestionnairePrintoutViewModel
    {
        /// <summary>
        /// Keys hold the question text and values hold the answer. The list is the only argument
        /// the base constructor takes here.
        /// </summary>
        public DesignTimeKioskQuestionnairePrintoutViewModel()
            : base(
                   new List<KeyValuePair<string, string>>
                   {
                       new KeyValuePair<string, string>("Question1", "Answer1"),
                       new KeyValuePair<string, string>("Question2", "Answer2"),
                       new KeyValuePair<string, string>("Question3", "Answer3"),
                   }) { }
    }
}
