namespace ObdeVex.Modules.Tympanometer.Model
{
    /// <summary>
    /// Values start at 1, so default(TympTestResult) is no named result; Result is nullable for
    /// that.
    /// </summary>
    public enum TympTestResult
    {
        A=1,
        AD=2,
        AS=3,
        B=4,
        C=5,
        D=6,
        E=7,
    }
}
