/*
 * Property names for a Picture slide, including picture placement and size. The member name itself
 * is the stored key, so renaming a member changes what is read from existing data.
 */
namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    public enum PictureSlideProperties
    {
        ButtonForwardText,
        HeaderLeftText,
        HeaderMiddleText,
        MainText,
        HeaderLogo,
        PicturePostitionOption,
        MainPicture,
        PictureHeight,
        PictureWidth
    }
}
