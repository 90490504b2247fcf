namespace ObdeVex.AutoTestTools
{
    /// <summary>
    /// Outcome kind of a result calculation.
    /// </summary>
    public enum ResultType
    {
        SoundLevel,
        InconsistentLevels,
        ResponsesRangeTooWide,
    }

    public enum Results
    {
        Tone,
        NoResponse,
        Incomplete
    }
}
