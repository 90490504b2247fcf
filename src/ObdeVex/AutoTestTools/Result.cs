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
        SoundLevelTooHigh,
    }

    public enum Results
    {
        Tone,
        NoResponse,
        Incomplete,
        /// <summary>
        /// A threshold was found: the same as Tone.
        /// </summary>
        Pass = Tone,
        /// <summary>
        /// No threshold was found within the levels tried.
        /// </summary>
        Fail = 3,
        /// <summary>
        /// The test was stopped before its end.
        /// </summary>
        TestIncomplete = 4
    }
}
