/*
 * Start screen property names, including a main logo with separate width and height keys.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum StartScreenProperties
    {
        MainLogo,
        HeaderLeftText,
        MainText,
        ButtonText,
        HeaderLogo,
        HeaderMiddleText,
        MainLogoWidth,
        MainLogoHeight
    }
}
