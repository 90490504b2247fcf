namespace ObdeVex.Modules.Tympanometer.Model
{
    /// <summary>
    /// The named results start at 1; Invalid (0) is a result text that names none of them.
    /// </summary>
    public enum TympTestResult
    {
        Invalid=0,
        A=1,
        AD=2,
        AS=3,
        B=4,
        C=5,
        D=6,
        E=7,
    }
}
