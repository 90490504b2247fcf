namespace ObdeVex.Model.Services
{
    /// <summary>
    /// This interfaces describes a provider capable to import 
    /// audibase standard records into the LandeZo database.
    /// </summary>
    public interface IAudibaseImporter
    {
        /// <summary>
        /// This is synchronous, unlike IDataImporter; progress goes through prog.
        /// </summary>
        void ImportFromFile(string filename, System.Progress<int> prog);  

        /// <summary>
        /// Gets/sets a database manager instance.
        /// </summary>
        DatabaseManager Database { get; set; }
    }
}
