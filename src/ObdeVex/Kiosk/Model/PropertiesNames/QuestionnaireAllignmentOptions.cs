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

        // The name the kiosk's design-time data (011) uses as well.
        Centered
    }
}
