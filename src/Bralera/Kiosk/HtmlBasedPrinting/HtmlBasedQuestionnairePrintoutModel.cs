/*
 * Data for the questionnaire printout: question/answer pairs, the shared header and info-box
 * models, and localized strings. The two sub-models have no initializer, so they stay null until
 * assigned.
 */
using ObdeVex.I18nResources.Properties;
using System.Collections.Generic;

namespace Bralera.Kiosk.HtmlBasedPrinting
{
    public class HtmlBasedQuestionnairePrintoutModel
    {
        public HtmlBasedCustomHeaderModel HtmlBasedCustomHeaderModel { get; set; }
        public HtmlBasedInfoBoxesModel HtmlBasedInfoBoxesModel { get; set; }
        public Dictionary<string, string> LocalizedStringsDict = new Dictionary<string, string>();
        public IEnumerable<KeyValuePair<string, string>> QuestionsAnswers { get; set; } = new KeyValuePair<string, string>[0];
    }
}
