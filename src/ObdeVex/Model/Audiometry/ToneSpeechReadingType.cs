namespace ObdeVex.Model.Audiometry
{
    /// <summary>
    /// Reading kinds, with a separate no-response value for AC and BC.
    /// </summary>
    public enum ToneSpeechReadingType
    {
        AC,
        ACNoResponse,
        BC,
        BCNoResponse,
        UThreshold,
        FreeField,
        // Kinds the chart (part 004) draws without joining them to the trace.
        Absent,
        Unchecked,
        LimitOfInstrumentation,
        // Speech reading kinds that part 009 leaves out of the SRT and never stores masked.
        Speech,
        Annoyance,
        RefusedToComplete,
    }
}
