/*
 * Exposes the remote audaera service as typed async methods for patients, companies, tests,
 * devices and downloads, with no interface of its own. Each method only names the remote function
 * and packs its arguments. Connecting, sending and converting the result are left to ServiceBase
 * and its call objects, so every method call opens its own connection. Lists come back through
 * CallList; single objects and calls with no result go through Call.
 */
using System;
using System.Collections.Generic;
using ObdeVex.Domain;
using System.Threading.Tasks;

namespace ObdeVex.Model
{
    public class AudaeraDatabaseProvider : ServiceBase
    {
        public AudaeraDatabaseProvider(string url, AMFCredentials credentials)
            : base(url, credentials)
        {
        }

        protected override AMFConnection Connection
        {
            get { return new AMFConnection(URL, Credentials) { Service = "audaera" }; }
        }

        /// <summary>
        /// An empty parameter array is still passed for remote functions that take no arguments.
        /// </summary>
        public Task<IList<Patient>> GetPatients()
        {
            return CallList<Patient>("getPatients", new object[] { });
        }

        public Task<Patient> FindPatientByPatientNo(string patNo)
        {
            return Call<Patient>("findPatientByPatientNo", new object[] { patNo });
        }

        public Task<Company> GetCompanyAndDetails(string company)
        {
            return Call<Company>("getCompanyAndDetails", new object[] { company });
        }

        /// <summary>
        /// Accepts any Item; the task faults if the server's reply reports failure.
        /// </summary>
        public Task Save(Item p)
        {
            return Call("save", new object[] { p });
        }

        public Task<AVModule> GetModule(Guid mID)
        {
            return Call<AVModule>("getModule", new object[] { mID });
        }

        public Task<Test> GetTestAndTags(Guid testId)
        {
            return Call<Test>("getTestAndTags", new object[] { testId });
        }

        public Task DeleteItem(Item i)
        {
            return Call("deleteItem", new object[] { i });
        }

        public Task SavePatient(Patient p)
        {
            return Call("savePatient", new object[] { p });
        }

        public Task SaveCompany(Company p)
        {
            return Call("saveCompany", new object[] { p });
        }

        public Task SaveTest(Test t)
        {
            return Call("saveTest", new object[] { t });
        }

        public Task StoreDownload(Download dl)
        {
            return Call("storeDownload", new object[] { dl });
        }

        public Task<IList<Company>> GetCompanies()
        {
            return CallList<Company>("getCompanies", new object[] { });
        }

        public Task<IList<Device>> GetDevices()
        {
            return CallList<Device>("getDevices", new object[] { });
        }

        public Task<IList<Download>> GetUnassignedDownloads()
        {
            return CallList<Download>("getUnassignedDownloads", new object[] { });
        }

        public Task<IList<Patient>> FindPatients(string search)
        {
            return CallList<Patient>("findPatients", new object[] { search });
        }

        /// <summary>
        /// Here and in GetPatientAndDetails the Guid is sent in its string form.
        /// GetCompanyAndDetails, GetModule and GetTestAndTags send the Guid itself, so changing
        /// either form changes what the server receives.
        /// </summary>
        public Task<Patient> GetPatient(Guid id)
        {
            return Call<Patient>("getPatient", new object[] { id.ToString() });
        }

        public Task AssignTestToPatient(Test t, Patient patient, DateTime when)
        {
            return Call("assignTestToPatient", new object[] { t, patient, when });
        }

        public Task<Patient> GetPatientAndDetails(Guid id)
        {
            return Call<Patient>("getPatientAndDetails", new object[] { id.ToString() });
        }

        /// <summary>
        /// Overloads the string version of the same remote method; the argument's static type
        /// decides which one runs.
        /// </summary>
        public Task<Company> GetCompanyAndDetails(Guid id)
        {
            return Call<Company>("getCompanyAndDetails", new object[] { id });
        }

        public Task<IList<Company>> FindCompanyAndSites(string name)
        {
            return CallList<Company>("findCompanyAndSites", new object[] { name });
        }
    }
}
