namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Property names for the Test screen.
    /// </summary>
    public enum TestSlideProperties
    {
        ResponseButtonText,
        HeaderLeftText,
        HeaderMiddleText,
        MainText,
        HeaderLogo,

        // Names the kiosk (011) and its editor (012) store values under as well.
        ButtonForwardText,
        MainScreenText
    }
}
