/*
 * Database factory whose GetDatabase always returns null and never creates a database.
 */
using Bralera.DataProvider;

namespace ObdeVex.Common.DatabaseProviders
{
    public class TemporaryDatabaseFactory : IDatabaseFactory
    {
        public IDatabase GetDatabase()
        {
            return null;
        }
    }
}
