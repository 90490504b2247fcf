/*
 * Header property names that several other slide property enums repeat member for member.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum BaseSlideProperties
    {
        HeaderLeftText,
        HeaderMiddleText,
        HeaderLogo
    }
}
