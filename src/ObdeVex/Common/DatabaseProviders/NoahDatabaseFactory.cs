/*
 * Opens the Noah hub database for the configured module and wraps it in the shared IDatabase
 * contract. Each call to GetDatabase creates a new hub database and overwrites CommonDbDatabase.
 * If no patient is selected in that hub database, the patient selector is shown before the wrapper
 * is returned.
 */
using Bralera.Common.Logging;
using SELDAVEX.Database.NoahDatabaseNext;
using SELDAVEX.Common.DatabaseInterface;
using Bralera.DataProvider.CommonDB;
using Bralera.Common.Services;
using NoahDatabaseZalnoria;

namespace ObdeVex.Common.DatabaseProviders
{
    public class NoahDatabaseFactory : IDatabaseFactory
    {
        public ILogger Logger { get; set; }
        public int ModuleId { get; set; }
        public IDatabase CommonDbDatabase { get; private set; }

        public Bralera.DataProvider.IDatabase GetDatabase()
        {
            // Logger and ModuleId must be set before this call, since both are read here.
            CommonDbDatabase = NoahDatebaseFactory.Create(null, ModuleId, new ObdevexConfiguration(Logger));

            if (!IsPatientSelected(CommonDbDatabase))
            {
                CommonDbDatabase.ShowPatientSelector();
            }

            // Wraps the hub database so callers see the shared IDatabase contract.
            // The hub does not report itself as Noah, so the adapter is told.
            return new CommonDBDatabaseAdapter(CommonDbDatabase, Bralera.DataProvider.DatabaseType.NOAH);
        }

        private bool IsPatientSelected(IDatabase database)
        {
            // A patient counts as selected only when it exists and both names are non-empty. A
            // patient with FirstName "Ann" and an empty LastName still triggers the selector.
            return database.SelectedPatient != null
                    && !string.IsNullOrEmpty(database.SelectedPatient.FirstName)
                    && !string.IsNullOrEmpty(database.SelectedPatient.LastName);
        }
    }
}
