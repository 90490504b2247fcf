/*
 * Holds the results of a pre-screen, linked to a test by TestGuid. Otoscopy and wax findings are
 * kept separately for the left and right sides. There is one questionnaire result, and free-text
 * comments for otoscopy and for the questionnaire.
 */
using System;
using Bralera.Audiometry.StaticData;

namespace Bralera.DataProvider.Model
{
    public interface IPreScreen
    {
        PreScreenOtoscopy PreScreenOtoscopyLeft { get; set; }
        PreScreenOtoscopy PreScreenOtoscopyRight { get; set; }
        PreScreenWax PreScreenWaxLeft { get; set; }
        PreScreenWax PreScreenWaxRight { get; set; }
        PreScreenQuestionnaire PreScreenQuestionnaire { get; set; }
        string OtoscopyComment { get; set; }
        string QuestionnaireComment { get; set; }
        Guid TestGuid { get; set; }
    }
}
