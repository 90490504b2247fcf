/*
 * Holds one process-wide set of services reached through the static Instance; its properties stay
 * null until assigned.
 */
using ObdeVex.Model.DataAcessObjects;
using ObdeVex.Model.Services;

namespace ObdeVex.Model
{
	public class ServiceLocator
	{
        public ICompanyDao CompanyService { get; set; }
		public DatabaseManager DatabaseManager { get; set; }
		public IDownloadsDao DataService { get; set; }
        public IDeviceService DeviceService { get; set; }
        public IPatientDao PatientService { get; set; }
        public IPreferencesService PreferencesService { get; set; }

		public static ServiceLocator Instance { get; private set; } = new ServiceLocator();

		public static void InitLocal()
		{
            // Replaces the whole instance, so only DatabaseManager is set and earlier references
            // keep the old services.
            Instance = new ServiceLocator
            {
                DatabaseManager = new DatabaseManager()
            };
        }
    }
}
