namespace ObdeVex.Kiosk.Model.PropertiesNames
{
    /// <summary>
    /// Property names for the PatientForm screen.
    /// </summary>
    public enum PatientFormProperties
    {
        ButtonText,
        HeaderLeftText,
        HeaderMiddleText,
        HeaderLogo,
        MainText,
        PatientInputs,

        // Names the kiosk (011) and its editor (012) store values under as well.
        FirstInputAreaText,
        Text
    }
}
