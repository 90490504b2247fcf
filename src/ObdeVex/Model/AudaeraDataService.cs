/*
 * Implements IDownloadsDao by forwarding each method to the remote dataService through
 * ServiceBase, with arguments wrapped in an object array in parameter order. Calls that return no
 * result give a task that faults if the server reports an error.
 */
using System;
using System.Collections.Generic;
using ObdeVex.Domain;
using ObdeVex.Model.DataAcessObjects;
using ObdeVex.Model.Services;
using System.Threading.Tasks;

namespace ObdeVex.Model
{
    public class AudaeraDataService : ServiceBase, IDownloadsDao
    {
        public AudaeraDataService(string url, AMFCredentials credentials)
            : base(url, credentials)
        {
        }

        protected override AMFConnection Connection
        {
            get { return new AMFConnection(URL, Credentials) { Service = "dataService" }; }
        }

        /// <summary>
        /// An empty parameter array is still passed, because the remote function takes no
        /// arguments.
        /// </summary>
        public Task<IList<Download>> GetUnassignedDownloads()
        {
            return CallList<Download>("getUnassignedDownloads", new object[] { });
        }

        public Task ImportAudibaseRecords(string fileName, Progress<int> progressIndicator)
        {
            return Call("importAudibaseRecords", new object[] { fileName });
        }

        /// <summary>
        /// The download, id and time are sent in that order, and the reply is turned into a Test by
        /// a direct cast in ServiceBase.Call&lt;T&gt;.
        /// </summary>
        public Task<Test> StoreDownloadForPatient(Download dl, int id, DateTime now)
        {
            return Call<Test>("storeDownloadForPatient", new object[] { dl, id, now });
        }

        public Task StoreDownload(Download dl)
        {
            return Call("storeDownload", new object[] { dl });
        }

        public Task DeleteDownload(Guid downloadId)
        {
            return Call("deleteDownload", new object[] { downloadId });
        }

        public Task<AuditEntry> GetAuditEntry(Guid id)
        {
            return Call<AuditEntry>("getAuditEntry", new object[] { id });
        }
    }
}
