using Bralera.DataProvider;
using ObdeVex.Model.Filter;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace ObdeVex.Common.Services
{
    /// <summary>
    /// Gives access to functionality associated with patients registered on the module.
    /// 
    /// Since we have both a tym and aud module this might be defined in ObdeVex.Common
    /// </summary>
    public interface IPatientDao
    {
        /// <summary>
        /// Save a Group/Patient/Customfield to the database
        /// </summary>
        /// <param name="item">The Group/Patient/Customfield to be saved</param>
        /// <param name="removedItems">Object to removed based on the item save</param>
        Task Save(ObdeVex.Domain.Item item, List<ObdeVex.Domain.Item> removedItems);

        /// <summary>
        /// Raised with a batch of session records as they appear.
        /// </summary>
        event EventHandler<IEnumerable<ObdeVex.Domain.SessionRecord>> NewSessionRecords;

        /// <summary>
        /// Asynchronously queries the database for Groups and patients and returns a hierarchical list containing every patient and their tests/sessions, and every group and it's patients and subgroups.
        /// To get access to the domain model implement the interface `Group Model`. The other option is to manage the mess of IEnumerables that get returned. 
        /// You'll need to cast them in a foreach loop as you iterate over them
        /// </summary>
        /// <param name="filter">The filter to apply to the list of patients returned</param>
        /// <param name="search">A search string to apply to the list of patients returned</param>
        /// <returns>A hierarchical list with grouped patients</returns>
        Task<IList<object>> QueryForPatients(PatientFilter filter, string search);

        /// <summary>
        /// Asynchronously save a patient
        /// </summary>
        /// <param name="patient">The patient to save</param>
        /// <param name="removedItems">Object to removedbased on the patient save</param>
        Task SavePatient(IPatient patient, List<ObdeVex.Domain.Item> removedItems);

        // Get patient
        Task<IPatient> GetPatient(int id);

        /// <summary>
        /// Unlike GetPatient, this also loads the patient's details.
        /// </summary>
        Task<IPatient> GetPatientAndDetails(int id);

        /// <summary>
        /// When employmentRelative is true, only baselines relative to the patient's employment are
        /// considered.
        /// </summary>
        Task<ITest[]> GetBaselines(int patientId, Guid testId, bool employmentRelative);

        /// <summary>
        /// Each entry pairs a test time with the test's Guid.
        /// </summary>
        Task<Tuple<DateTime, Guid>[]> GetAlltestTimes(int id);

        Task<ObdeVex.Domain.Employment> GetEmploymentAtDate(int id, DateTime date);

        /// <summary>
        /// Records the test for the patient with the id and time the caller gives.
        /// </summary>
        Task RecordPatientTest(ITest t, int id, DateTime now);

        Task<ITest> GetPreviousTest(int id);

        /// <summary>
        /// Deletes all the given patient ids in one call.
        /// </summary>
        Task DeletePatients(ICollection<int> ids);

        Task<ITest[]> GetBaselinesForTest(int id, bool employmentRelative);

        /// <summary>
        /// Patients are identified here by Guid, while the other lookups use int ids.
        /// </summary>
        Task SetBaseline(Guid patientId, Guid testId, bool isChecked, ObdeVex.Domain.Ear ear);

        /// <summary>
        /// Moves a single test from 1 session to another. The 2nd session will be created if it doesn't exist.
        /// </summary>
        Task MoveTestBetweenSessions(Guid id1, Guid id2);

        /// <summary>
        /// Queries for a single test plus tags given an id
        /// </summary>
        /// <param name="testId">The id of the test</param>
        /// <returns>A single Test with tags (may be null)</returns>
        Task<ITest> GetTestAndTags(int testId);

        /// <summary>
        /// Sessions and tests are deleted by Guid.
        /// </summary>
        Task DeleteSession(Guid id);

        Task DeleteTest(Guid id);

        /// <summary>
        /// Recategorises all tests with default expectations
        /// </summary>
        /// <param name="patientId">Patient to recategorise tests for</param>
        /// <returns>An async task</returns>
        Task RecategoriseAllTests(Guid patientId);
    }

    /// <summary>
    /// Holds the patient currently being worked on, shared between views.
    /// </summary>
    public interface IPatientProvider
    {
        ObdeVex.Domain.Patient CurrentPatient { get; set; }
    }
}
