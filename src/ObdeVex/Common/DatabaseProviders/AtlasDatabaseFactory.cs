/*
 * Builds the data-provider database for the Atlas host. GetDatabase creates the Atlas database
 * from AppGuid and keeps the instance in CommonDbDatabase. It asks the user to pick a patient when
 * none is selected, then wraps the instance in an adapter.
 */
using ObdeVex.Modules.Common.Model;
using Bralera.DataProvider;
using IA.Database.AtlasDatabase;
using SELDAVEX.Common.DatabaseInterface;
using Bralera.DataProvider.CommonDB;

namespace ObdeVex.Common.DatabaseProviders
{
    public class AtlasDatabaseFactory :IDatabaseFactory
    {
        public string AppGuid { get; set; }
        public SELDAVEX.Common.DatabaseInterface.IDatabase CommonDbDatabase { get; private set; }

        public Bralera.DataProvider.IDatabase GetDatabase()
        {
            // AppGuid must be assigned before this call, since it is passed straight to Create.
            AtlasDatabase.Create(AppGuid);
            CommonDbDatabase = AtlasDatabase.Instance;
            // The cast to object makes this a plain reference check that ignores any overloaded ==
            // on the patient type.
            if ((object)CommonDbDatabase.SelectedPatient == null)
            {
                CommonDbDatabase.ShowPatientSelector();
            }
            
            // The host does not report itself as Atlas, so the adapter is told.
            return new CommonDBDatabaseAdapter(CommonDbDatabase, Bralera.DataProvider.DatabaseType.Atlas);
        }
    }
}
