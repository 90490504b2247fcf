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
    }
}
