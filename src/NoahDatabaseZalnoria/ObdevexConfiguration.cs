using Bralera.Common.Logging;
using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Database.NoahDatabaseNext;

namespace NoahDatabaseZalnoria
{
    /// <summary>
    /// The program's part of the Noah database: the sessions factories of its audiometry and
    /// tympanometry modules.
    /// </summary>
    public class ObdevexConfiguration
    {
        private readonly ILogger logger;

        public ObdevexConfiguration(ILogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Registers the sessions factories of both modules in the session registry.
        /// </summary>
        public void RegisterSessionsFactories(DependencySingleton registry)
        {
            registry.RegisterSessionsFactory(ModuleId.Audiometry, moduleServer => new AudiometrySessionGenerator(moduleServer));
            registry.RegisterSessionsFactory(ModuleId.Tympanometry, moduleServer => new TympanometrySessionGenerator(moduleServer, logger));
        }
    }
}
