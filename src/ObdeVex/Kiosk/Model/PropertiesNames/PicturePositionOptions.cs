using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Stored through Enum.Parse as the member name, so renaming a member breaks saved values; the
    /// attributes only supply display text.
    /// </summary>
    public enum PicturePositionOptions
    {
        [LocalizedDescription("left", typeof(Resources))]
        Left,

        [LocalizedDescription("center", typeof(Resources))]
        Center,

        [LocalizedDescription("right", typeof(Resources))]
        Right,

        // The name the kiosk's design-time data (011) uses as well.
        BeforeText
    }
}
