/*
 * Property names for the end screen; each name is stored as the literal key through ToString.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum EndScreenProperties
    {
        HeaderLeftText,
        MainText,
        FinishButtonText,
        HeaderLogo,
        HeaderMiddleText
    }
}
