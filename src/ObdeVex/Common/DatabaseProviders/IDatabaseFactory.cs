/*
 * Builds the IDatabase that DatabaseProvider reads lazily through its Database property.
 */
using Bralera.DataProvider;

namespace ObdeVex.Common.DatabaseProviders
{
    public interface IDatabaseFactory
    {
        IDatabase GetDatabase();
    }
}
