namespace ObdeVex.Model
{
    /// <summary>
    /// AmpliVI supports two different types of tests that can stored as patient test data.
    /// </summary>
    public enum TestType
    {
        Audiometry,
        Tympanometry,
        /// <summary>
        /// TestType.Unknown is returned by loaders when no parser recognises the data.
        /// </summary>
        Unknown
    }
}
