using System;

using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// Noah as the common database of one module: the client selected in Noah is the patient, the
    /// user logged in to Noah the examiner. Clients are chosen in Noah itself, so the module has no
    /// patient selector of its own, and Noah tells the module of no client change while it runs.
    /// </summary>
    public class NoahDatabase : IDatabase
    {
        private readonly INoahXModuleInterface moduleServer;
        private readonly ModuleId moduleId;

        public NoahDatabase(INoahXModuleInterface moduleServer, ModuleId moduleId)
        {
            this.moduleServer = moduleServer ?? throw new ArgumentNullException(nameof(moduleServer));
            this.moduleId = moduleId;
        }

        public event Action<int, int> PatientChanged;

        /// <summary>
        /// Noah keeps its data in its own SQL database.
        /// </summary>
        public DatabaseType DatabaseType => DatabaseType.SQL;

        public IExaminer SelectedExaminer => moduleServer.CurrentUser == null ? null : new NOAHUser(moduleServer);

        /// <summary>
        /// Null while no client is selected in Noah.
        /// </summary>
        public IPatient SelectedPatient => moduleServer.CurrentClient == null ? null : new NOAHClient(moduleServer, moduleId);

        /// <summary>
        /// The client is chosen in Noah, not here: false.
        /// </summary>
        public bool ShowPatientSelector() => false;
    }
}
