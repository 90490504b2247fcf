/*
 * Records whether the pre-screen questionnaire was done. NotPerformed is the zero default, and
 * each member has a resource key.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace Bralera.Audiometry.StaticData
{
    public enum PreScreenQuestionnaire
    {
        [LocalizedDescription("Not_Performed", typeof(Resources))]
        NotPerformed,
        [LocalizedDescription("Performed", typeof(Resources))]
        Performed
    }
}
