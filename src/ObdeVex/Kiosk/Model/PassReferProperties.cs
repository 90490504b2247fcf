/// <summary>
/// Property names for slides of the Pass and Refer types, declared in the global namespace.
/// </summary>
public enum PassReferProperties
{
    MainText,
    ButtonForwardText
}
