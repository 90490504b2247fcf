using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Layout for questionnaire answers, stored by member name.
    /// </summary>
    public enum QuestionnaireAllignmentOptions
    {
        [LocalizedDescription("Horizontal", typeof(Resources))]
        Horizontal,

        [LocalizedDescription("Vertical", typeof(Resources))]
        Vertical,

        // Names the kiosk (011) and its editor (012) store values under as well.
        Centered
    }
}
