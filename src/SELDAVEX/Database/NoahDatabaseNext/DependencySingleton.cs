using System;
using System.Collections.Generic;

using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// The session registry: for each supported module, how its sessions factory (the
    /// <see cref="ISessionsGenerator"/>) is made over a Noah connection.
    /// </summary>
    public class DependencySingleton
    {
        private readonly Dictionary<ModuleId, Func<INoahXModuleInterface, ISessionsGenerator>> sessionsFactories = new Dictionary<ModuleId, Func<INoahXModuleInterface, ISessionsGenerator>>();

        private DependencySingleton()
        {
        }

        public static DependencySingleton Instance { get; } = new DependencySingleton();

        /// <summary>
        /// The modules with a registered sessions factory.
        /// </summary>
        public IEnumerable<ModuleId> SupportedModules => sessionsFactories.Keys;

        /// <summary>
        /// Registers how the module's sessions factory is made; a later registration replaces it.
        /// </summary>
        public void RegisterSessionsFactory(ModuleId moduleId, Func<INoahXModuleInterface, ISessionsGenerator> createSessionsFactory)
        {
            sessionsFactories[moduleId] = createSessionsFactory;
        }

        /// <summary>
        /// A sessions factory of the module over the given Noah connection; throws for a module that
        /// is not supported.
        /// </summary>
        public ISessionsGenerator GetSessionsFactory(ModuleId moduleId, INoahXModuleInterface moduleServer)
        {
            if (!sessionsFactories.TryGetValue(moduleId, out var createSessionsFactory))
            {
                throw new NotSupportedException($"No sessions factory is registered for the module {moduleId}.");
            }

            return createSessionsFactory(moduleServer);
        }
    }
}
