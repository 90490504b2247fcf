/*
 * Presets a questionnaire slide with a sample header, a two-line question, three answer labels of
 * different lengths and centered alignment.
 */
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeQuestionnaireViewModel : QuestionnaireViewModel
    {
        public DesignTimeQuestionnaireViewModel()
            : base(null)
        {
            HeaderViewModel = new DesignTimeHeaderViewModel();
            // The string is verbatim, so the line break inside the question is kept in the bound
            // text.
            QuestionText = @"User can can name all buttons and add custom text and all edits text slide can have.
When answer button is pressed software goes to next slide.";
            AnswerFirst = "Opcja11111111";
            AnswerSecond = "Opcja222222";
            AnswerThird = "Opcja3333333";

            AllignmentOption = QuestionnaireAllignmentOptions.Centered;
        }
    }
}
