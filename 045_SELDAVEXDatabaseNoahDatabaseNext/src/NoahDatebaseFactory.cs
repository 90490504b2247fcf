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
        /// The module interface of the Noah that started the program (Noah hands it to the module it
        /// starts); used when <see cref="Create"/> is given none.
        /// </summary>
        public static INoahXModuleInterface ModuleServer { get; set; }

        /// <summary>
        /// Registers the program's sessions factories and opens Noah for the module of Noah id
        /// <paramref name="noahModuleId"/>; throws when the program was not started by Noah or the
        /// id is not one of the program's modules.
        /// </summary>
        public static IDatabase Create(object moduleServer, int noahModuleId, ObdevexConfiguration configuration)
        {
            INoahXModuleInterface server = moduleServer as INoahXModuleInterface ?? ModuleServer
                ?? throw new InvalidOperationException("The program was not started by Noah.");
            if (!NoahModuleIds.TryGetValue(noahModuleId, out ModuleId moduleId))
            {
                throw new ArgumentOutOfRangeException(nameof(noahModuleId), noahModuleId, "Not a module of the program.");
            }

            configuration.RegisterSessionsFactories(DependencySingleton.Instance);
            return new NoahDatabase(server, moduleId);
        }
    }
}
