/*
 * Sets up the process-wide remoting services. It first registers FluorineFx class mappings between
 * local domain types and remote class names. It then builds one AMF endpoint URL from
 * ServerAddress and hands it, with the given credentials, to four service objects stored on the
 * ServiceLocator singleton. InitializeServices must run before any code reads those locator
 * services. ServerAddress must be set before that call, because the URL is built only once.
 */
using FluorineFx.Configuration;
using Placeholder = ObdeVex.Domain.Placeholder;

namespace ObdeVex.Model
{
    public class Audaera
    {
        /// <summary>
        /// host:port of the Audaera server. The product's server was at a fixed private address
        /// (192.168.111.50:8080); this setting points the client at 127.0.0.1, where the
        /// stand-in server answers.
        /// </summary>
        public static string ServerAddress { get; set; } = "127.0.0.1:8080";

        /// <summary>
        /// No connection is opened here and the credentials are not checked; that happens only when
        /// a service method makes its first call.
        /// </summary>
        public static void InitializeServices(string username, string password)
        {
            string url = ServerAddress;

            ConfigureFluorine();

            ServiceLocator locator = ServiceLocator.Instance;
            
            // The scheme and broker path are added here, so ServerAddress holds only the host and
            // port.
            var amfUrl = "http://" + url + "/messagebroker/amf.amf";

            // All four services share this one credentials object, so changing its fields later
            // affects the next call of every service.
            var credentials = new AMFCredentials() { Username = username, Password = password };

            locator.CompanyService = new AudaeraCompanyService(amfUrl, credentials);
            locator.DeviceService = new AudaeraDeviceService(amfUrl, credentials);
            locator.PreferencesService = new AudaeraPreferencesService(amfUrl, credentials);
            locator.DataService = new AudaeraDataService(amfUrl, credentials);
            
        }

        /// <summary>
        /// Keys are the full .NET type names from Type.ToString and values are the remote class
        /// names. FluorineFx uses these pairs to match typed AMF3 objects with the domain classes
        /// in both directions.
        /// </summary>
        private static void ConfigureFluorine()
        {
            FluorineConfiguration settings = FluorineConfiguration.Instance;
            settings.FluorineSettings.ClassMappings.Add(typeof(Placeholder.ItemProxy).ToString(), "com.melvavio.audaera.amf.ItemProxy");
            settings.FluorineSettings.ClassMappings.Add(typeof(Placeholder.UnspecifiedList).ToString(), "com.melvavio.audaera.amf.UnspecifiedList");

            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Address).ToString(), "com.melvavio.audaera.model.demographics.Address");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Company).ToString(), "com.melvavio.audaera.model.company.Company");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Device).ToString(), "com.melvavio.audaera.model.test.Device");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Download).ToString(), "com.melvavio.audaera.model.test.Download");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Employment).ToString(), "com.melvavio.audaera.model.patient.Employment");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Patient).ToString(), "com.melvavio.audaera.model.patient.Patient");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.PatientAddress).ToString(), "com.melvavio.audaera.model.patient.PatientAddress");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Session).ToString(), "com.melvavio.audaera.model.test.Session");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Tag).ToString(), "com.melvavio.audaera.model.base.Tag");
            settings.FluorineSettings.ClassMappings.Add(typeof(Domain.Test).ToString(), "com.melvavio.audaera.model.test.Test");
        }
    }
}
