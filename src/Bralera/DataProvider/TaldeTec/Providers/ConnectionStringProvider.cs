/*
 * Builds the SQLite connection string for the database file named by the location provider, with
 * foreign key enforcement on, and caches it after the first read.
 */
using System;
using System.Data.SQLite;

namespace Bralera.DataProvider.TaldeTec.Providers
{
    public class ConnectionStringProvider
    {
        private string connectionString, fileFullName;

        public ConnectionStringProvider(IDatabaseFileLocationProvider databaseFileLocationProvider)
        {
            // A null provider throws ArgumentException, with the parameter name as its message.
            if (databaseFileLocationProvider == null)
                throw new ArgumentException(nameof(databaseFileLocationProvider));
            // The path is read once here; later changes in the provider are not seen.
            fileFullName = databaseFileLocationProvider.DatabasePath;
        }

        public string ConnectionString
        {
            get
            {
                // Built on first access only; every later read returns the cached string.
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    connectionString = new SQLiteConnectionStringBuilder()
                    {
                        DataSource = fileFullName,
                        ForeignKeys = true
                    }.ConnectionString;
                }
                return connectionString;
            }
        }
    }
}
