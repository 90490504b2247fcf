/*
 * Property names for a questionnaire: the question, three answers and an alignment option.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum QuestionnaireProperties
    {
        QuestionText,
        AnswerFirst,
        AnswerSecond,
        AnswerThird,
        AllignmentOption
    }
}
