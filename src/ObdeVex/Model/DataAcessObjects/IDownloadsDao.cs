/*
 * Declares asynchronous download operations: storing alone or against an id and time, listing
 * unassigned ones, deleting, importing a file with progress, and fetching audit entries.
 */
using System;
using System.Threading.Tasks;
using ObdeVex.Domain;

namespace ObdeVex.Model.DataAcessObjects
{
    public interface IDownloadsDao
    {
		Task<Test> StoreDownloadForPatient(Download dl, int id, DateTime now);

		Task<System.Collections.Generic.IList<Download>> GetUnassignedDownloads();
		Task DeleteDownload(Guid downloadId);

		Task ImportAudibaseRecords(string fileName, System.Progress<int> progressIndicator);
		Task StoreDownload(Download dl);
		Task<AuditEntry> GetAuditEntry(Guid id);
    }
}
