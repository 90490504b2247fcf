/*
 * Declares the asynchronous patient data contract for fetching patients, tests, baselines and
 * employment, filtered searches, saving, deleting and moving tests between sessions. Some members
 * take int ids and others Guid ids, so callers must pass the kind each signature names.
 */
using ObdeVex.Domain;
using ObdeVex.Model.Filter;
using SELDAVEX.Common.DatabaseInterface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObdeVex.Model.DataAcessObjects
{
	public interface IPatientDao
	{
        /// <summary>
        /// Subscribers receive session records as one batch per event rather than one event per
        /// record.
        /// </summary>
        event EventHandler<IEnumerable<SessionRecord>> NewSessionRecords;
        Task DeletePatients(ICollection<int> ids);
		Task DeleteSession(Guid id);
		Task DeleteTest(Guid id);
		Task<Employment> GetEmploymentAtDate(int id, DateTime date);
        Task<IPatient> GetPatient(int id);
        Task<IPatient> GetPatientAndDetails(int id);
        Task<ITest> GetPreviousTest(int id);
        Task<ITest> GetTestAndTags(int testId);
        Task<IList<object>> QueryForPatients(PatientFilter filter, string search);
        Task RecategoriseAllTests(Guid patientId);
        Task RecordPatientTest(ITest t, int id, DateTime now);
        Task Save(Item item, List<Item> removedItems);
        Task SetBaseline(Guid patientId, Guid testId, bool isChecked, Ear ear);
		Task MoveTestBetweenSessions(Guid id1, Guid id2);
		Task SavePatient(IPatient patient, List<Item> removedItems);
		Task<ITest[]> GetBaselines( int patientId, Guid testId, bool employmentRelative);
		Task<ITest[]> GetBaselinesForTest( int id, bool employmentRelative );
    }
}
