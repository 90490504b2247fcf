namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Property names for the Picture screen; names are stored keys.
    /// </summary>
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
        PictureWidth,

        // Names the kiosk (011) and its editor (012) store values under as well.
        MainPictureHeight,
        MainPictureWidth,
        PicturePosition
    }
}
