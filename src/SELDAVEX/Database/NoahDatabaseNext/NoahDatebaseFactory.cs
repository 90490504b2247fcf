using System;
using System.Collections.Generic;

using NoahDatabaseZalnoria;
using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// Opens Noah as the common database of a module.
    /// </summary>
    public static class NoahDatebaseFactory
    {
        /// <summary>
        /// The Noah id of each module.
        /// </summary>
        private static readonly Dictionary<int, ModuleId> NoahModuleIds = new Dictionary<int, ModuleId>
        {
            { 8781825, ModuleId.Audiometry },
            { 8781826, ModuleId.Tympanometry }
        };

        /// <summary>
        /// Registers the program's sessions factories and opens Noah for the module of Noah id
        /// <paramref name="noahModuleId"/>, through the given module interface or, with none, the
        /// program's own connection to Noah; throws when Noah cannot be reached or the id is not one
        /// of the program's modules.
        /// </summary>
        public static IDatabase Create(object moduleServer, int noahModuleId, ObdevexConfiguration configuration)
        {
            INoahXModuleInterface server = moduleServer as INoahXModuleInterface ?? NoahXConnection.Connect();
            if (!NoahModuleIds.TryGetValue(noahModuleId, out ModuleId moduleId))
            {
                throw new ArgumentOutOfRangeException(nameof(noahModuleId), noahModuleId, "Not a module of the program.");
            }

            configuration.RegisterSessionsFactories(DependencySingleton.Instance);
            return new NoahDatabase(server, moduleId);
        }
    }
}
