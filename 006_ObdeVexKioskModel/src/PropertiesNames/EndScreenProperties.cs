namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Property names for the EndScreen screen.
    /// </summary>
    public enum EndScreenProperties
    {
        HeaderLeftText,
        MainText,
        FinishButtonText,
        HeaderLogo,
        HeaderMiddleText,

        // Names the kiosk (011) and its editor (012) store values under as well.
        ButtonText,
        MainScreenText
    }
}
