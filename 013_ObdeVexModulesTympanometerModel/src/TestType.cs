namespace ObdeVex.Modules.Tympanometer.Model
{
    /// <summary>
    /// The kind of measurement stored in ImpMeasCond.testType. A reflex test is stored as 3, as
    /// TympTest6 writes it.
    /// </summary>
    public enum TestType
    {
        REFLEX = 3
    }
}
