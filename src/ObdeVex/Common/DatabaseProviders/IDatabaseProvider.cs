/*
 * Exposes a replaceable database factory and the database it produces.
 */
using Bralera.DataProvider;

namespace ObdeVex.Common.DatabaseProviders
{
    public interface IDatabaseProvider
    {
        IDatabaseFactory DatabaseFactory { get; set; }

        IDatabase Database { get; }
    }
}
