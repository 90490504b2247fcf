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

        // Names the kiosk (011) and its editor (012) store values under as well.
        BeforeText
    }
}
