namespace Bralera.DataProvider.TaldeTec.Shared.Enums
{
    /// <summary>
    /// The answer to one question of an Audibase questionnaire.
    /// </summary>
    public enum AudibaseAnswer
    {
        NotAnswered,
        Yes,
        No
    }
}
