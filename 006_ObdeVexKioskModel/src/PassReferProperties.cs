/// <summary>
/// Property names for the Pass and Refer screens.
/// </summary>
public enum PassReferProperties
{
    MainText,
    ButtonForwardText,

    // Names the kiosk (011) and its editor (012) store values under as well.
    ButtonForward,
    Text
}
