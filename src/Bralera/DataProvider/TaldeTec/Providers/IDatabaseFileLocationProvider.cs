namespace Bralera.DataProvider.TaldeTec.Providers
{
    /// <summary>
    /// Provides the location of the TaldeTec database.
    /// </summary>
    public interface IDatabaseFileLocationProvider
    {
        /// <summary>
        /// Path of the database file.
        /// </summary>
        string DatabasePath { get; }
    }
}
