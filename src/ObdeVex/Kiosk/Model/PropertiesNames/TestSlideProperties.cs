/*
 * Property names for a Test slide, which has a response button text.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum TestSlideProperties
    {
        ResponseButtonText,
        HeaderLeftText,
        HeaderMiddleText,
        MainText,
        HeaderLogo
    }
}
