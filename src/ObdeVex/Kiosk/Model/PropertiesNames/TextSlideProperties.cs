/*
 * Property names for a Text slide with a forward button text.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum TextSlideProperties
    {
        ButtonForwardText,
        HeaderLeftText,
        HeaderMiddleText,
        MainText,
        HeaderLogo
    }
}
