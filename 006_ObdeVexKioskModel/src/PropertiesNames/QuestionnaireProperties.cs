namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Property names for the Questionnaire screen.
    /// </summary>
    public enum QuestionnaireProperties
    {
        QuestionText,
        AnswerFirst,
        AnswerSecond,
        AnswerThird,
        AllignmentOption,

        // Names the kiosk (011) and its editor (012) store values under as well.
        AnserSecond,
        Answer1,
        Answer2,
        Answer3,
        AnswerAreaAllignment,
        MainUpText
    }
}
