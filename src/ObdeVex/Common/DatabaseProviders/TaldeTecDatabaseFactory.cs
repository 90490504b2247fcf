using Bralera.Common.Services;
using Bralera.DataProvider;
using Bralera.DataProvider.TaldeTec;
using Bralera.DataProvider.TaldeTec.Providers;

namespace ObdeVex.Common.DatabaseProviders
{
    /// <summary>
    /// The program's own patient database (a local SQLite file), at the place the connection
    /// string provider names.
    /// </summary>
    public class TaldeTecDatabaseFactory : IDatabaseFactory
    {
        private readonly IApplicationArgumentsService applicationArgumentsService;
        private readonly ConnectionStringProvider connectionStringProvider;

        public TaldeTecDatabaseFactory(IApplicationArgumentsService applicationArgumentsService, ConnectionStringProvider connectionStringProvider)
        {
            this.applicationArgumentsService = applicationArgumentsService;
            this.connectionStringProvider = connectionStringProvider;
        }

        public IDatabase GetDatabase()
        {
            return AmpliDatabase.CreateEmptyDatabase(connectionStringProvider);
        }
    }
}
