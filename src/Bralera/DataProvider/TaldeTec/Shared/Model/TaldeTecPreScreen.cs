/*
 * Records the checks done before one test: otoscopy and wax findings per ear, a questionnaire
 * result, and free-text comments for otoscopy and questionnaire.
 */
using Bralera.Audiometry.StaticData;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.Model;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "pre-screen", "Pre screens", true)]
    public class TaldeTecPreScreen : TaldeTecObject, IPreScreen
    {
        public PreScreenOtoscopy PreScreenOtoscopyLeft { get; set; }
        public PreScreenOtoscopy PreScreenOtoscopyRight { get; set; }
        public PreScreenWax PreScreenWaxLeft { get; set; }
        public PreScreenWax PreScreenWaxRight { get; set; }
        public PreScreenQuestionnaire PreScreenQuestionnaire { get; set; }
        public string OtoscopyComment { get; set; }
        public string QuestionnaireComment { get; set; }
        /// <summary>
        /// Unlike TaldeTecTest.PreScreen, this navigation is not virtual; TestGuid is non-nullable,
        /// while TaldeTecTest.PreScreenGuid is nullable.
        /// </summary>
        public TaldeTecTest Test { get; set; }
        public System.Guid TestGuid { get; set; }
    }
}
