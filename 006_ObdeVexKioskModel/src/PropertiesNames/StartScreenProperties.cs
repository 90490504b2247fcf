namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Property names for the StartScreen screen.
    /// </summary>
    public enum StartScreenProperties
    {
        MainLogo,
        HeaderLeftText,
        MainText,
        ButtonText,
        HeaderLogo,
        HeaderMiddleText,
        MainLogoWidth,
        MainLogoHeight,

        // Names the kiosk (011) and its editor (012) store values under as well.
        MainScreenLogo,
        MainScreenText
    }
}
