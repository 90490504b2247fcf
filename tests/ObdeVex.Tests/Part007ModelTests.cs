/*
 * Runs the data layer against a real NHibernate SQLite database kept in a temporary file. All
 * tests in the "Local database" collection share that file, so xUnit runs them one after another.
 * DatabaseManager calls need a current transaction, which each test supplies through
 * TransactionManager.InTransaction or, in one test, through SmartTransaction directly. The tests
 * cover seeding, patient search filters, assigning tests to sessions, rollback on an exception,
 * one audit id per commit, and how transaction errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Filter;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// Opens the local NHibernate database once, in a temporary SQLite file, without a password.
    /// </summary>
    public class LocalDatabaseFixture : IDisposable
    {
        public LocalDatabaseFixture()
        {
            // A new GUID in the name gives each run its own file.
            DatabaseFile = Path.Combine(Path.GetTempPath(), "obdevex-" + Guid.NewGuid() + ".sqlite");
            // The file must be set on the singleton session manager before Init, which sets up the
            // database in it.
            NHibernateSessionManager.Instance.DatabaseFile = DatabaseFile;
            NHibernateSessionManager.Instance.Init();
        }

        public string DatabaseFile { get; }

        /// <summary>
        /// As a collection fixture, this runs once, after every test in the collection has
        /// finished.
        /// </summary>
        public void Dispose()
        {
            File.Delete(DatabaseFile);
        }
    }

    /// <summary>
    /// The tests that use the local database share it, one at a time.
    /// </summary>
    [CollectionDefinition("Local database")]
    public class LocalDatabaseCollection : ICollectionFixture<LocalDatabaseFixture>
    {
    }

    [Collection("Local database")]
    public class Part007LocalDatabaseTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own
        /// DatabaseManager; the database file and the session manager stay shared.
        /// </summary>
        private readonly DatabaseManager database = new DatabaseManager();

        [Fact]
        public void SeededDataIsFoundAndAudited()
        {
            // Seeding also runs inside a transaction. The rows it writes stay in the shared file.
            TransactionManager.InTransaction(() => new TestDataGenerator().InitDb());

            PatientFilter filter = new PatientFilter();
            filter.Surname = "Twinge";
            // The third argument is a search text. "eri" together with the surname Twinge matches
            // only Eric, returned as a PatientSummary.
            IList<object> found = TransactionManager.InTransaction(() => database.FindPatients(Guid.Empty, filter, "eri"));
            PatientSummary summary = Assert.IsType<PatientSummary>(Assert.Single(found));
            Assert.Equal("Eric", summary.FirstName);
            Assert.Equal(new DateTime(2001, 5, 4), summary.DOB);

            Company company = TransactionManager.InTransaction(() => database.GetCompanyAndDetails("Bananacorp"));
            Assert.Equal("Head Office", Assert.Single(company.Sites).Name);
            Assert.Equal("Crimefighting", Assert.Single(company.Departments).Name);

            // The company's AuditId is used to look up its audit entry.
            AuditEntry audit = TransactionManager.InTransaction(() => database.GetAuditEntry(company.AuditId));
            Assert.Equal("me", audit.User);
        }

        [Fact]
        public void TagAndEmploymentDateFilterPatients()
        {
            Patient patient = new Patient { FirstName = "Dora", LastName = "Dated", Tag1 = "night shift" };
            // The employment runs from 2010-01-01 to 2012-01-01, so the date filters below fall
            // outside and inside that range.
            patient.AddEmployment(new Employment { StartDate = new DateTime(2010, 1, 1), EndDate = new DateTime(2012, 1, 1) });
            TransactionManager.InTransaction(() => database.Save(patient));

            PatientFilter filter = new PatientFilter();
            filter.Tag1 = "night shift";
            // The unique surname "Dated" keeps the seeded patients out of these results, so Single
            // and Empty count only this patient.
            Assert.Single(TransactionManager.InTransaction(() => database.FindPatients(Guid.Empty, filter, "Dated")));
            filter.Tag1 = "day shift";
            Assert.Empty(TransactionManager.InTransaction(() => database.FindPatients(Guid.Empty, filter, "Dated")));

            filter = new PatientFilter();
            // Setting only Employment.When is enough to make the filter non-empty. 2020 is after
            // the employment ended; 2011 is within it.
            filter.Employment.When = new DateTime(2020, 1, 1);
            Assert.False(filter.IsEmpty);
            Assert.Empty(TransactionManager.InTransaction(() => database.FindPatients(Guid.Empty, filter, "Dated")));
            filter.Employment.When = new DateTime(2011, 1, 1);
            Assert.Single(TransactionManager.InTransaction(() => database.FindPatients(Guid.Empty, filter, "Dated")));
        }

        [Fact]
        public void TestsAreAssignedToThePatientsSessionOfTheirDay()
        {
            Patient patient = new Patient { FirstName = "Tess", LastName = "Assigned" };
            Test morning = new Test();
            Test evening = new Test();
            TransactionManager.InTransaction(() =>
            {
                database.Save(patient);
                // Both tests are saved in the same transaction as the patient, before they are
                // assigned.
                database.SaveTest(morning);
                database.SaveTest(evening);
            });

            // 09:00 and 18:00 fall on the same day, 2021-07-02, so both tests must land in a
            // single session of the patient.
            TransactionManager.InTransaction(() => database.AssignTestToPatient(morning, patient.Id, new DateTime(2021, 7, 2, 9, 0, 0)));
            TransactionManager.InTransaction(() => database.AssignTestToPatient(evening, patient.Id, new DateTime(2021, 7, 2, 18, 0, 0)));

            Patient stored = TransactionManager.InTransaction(() => database.GetPatientAndDetails(patient.Id));
            Assert.Equal("Tess", stored.FirstName);
            // Sessions are read through GetPatient in a new transaction. The ids are sorted on
            // both sides because the order of the records is not asserted.
            Session session = Assert.Single(TransactionManager.InTransaction(() => database.GetPatient(patient.Id)).Sessions);
            Assert.Equal(new[] { morning.Id, evening.Id }.OrderBy(id => id), session.Records.Select(r => r.Id).OrderBy(id => id));
        }

        [Fact]
        public void ARolledBackChangeIsNotWritten()
        {
            Patient patient = new Patient { FirstName = "Rita", LastName = "Kept" };
            TransactionManager.InTransaction(() => database.Save(patient));

            // The change made inside the lambda is thrown away along with the exception, and
            // InTransaction passes that same exception type on to the caller.
            Assert.Throws<InvalidOperationException>(() => TransactionManager.InTransaction(() =>
            {
                database.GetPatient(patient.Id).LastName = "Discarded";
                throw new InvalidOperationException();
            }));

            // A new transaction reads back the stored name, which is still "Kept".
            Assert.Equal("Kept", TransactionManager.InTransaction(() => database.GetPatient(patient.Id)).LastName);
        }

        [Fact]
        public void TwoCommitsOnOneSessionEachWriteTheirAudit()
        {
            Patient first = new Patient { LastName = "First" };
            Patient second = new Patient { LastName = "Second" };
            try
            {
                foreach (Patient patient in new[] { first, second })
                {
                    // Both transactions run on the same NHibernate session, which stays open until
                    // CloseSession, yet each commit must produce its own audit id.
                    SmartTransaction transaction = new SmartTransaction();
                    transaction.Begin();
                    NHibernateSessionManager.Instance.GetSession().Save(patient);
                    transaction.Commit();
                }
            }
            finally
            {
                // Closes the session used by both commits, even if one of them fails.
                NHibernateSessionManager.Instance.CloseSession();
            }

            Assert.NotEqual(first.AuditId, second.AuditId);
            Assert.NotNull(TransactionManager.InTransaction(() => database.GetAuditEntry(second.AuditId)));
        }

        [Fact]
        public void TransactionErrorsReachTheCaller()
        {
            // Outside InTransaction there is no current transaction, and none is created
            // (Create=False), so the call throws with this exact message.
            TransactionManagerException missing = Assert.Throws<TransactionManagerException>(() => database.GetPatients());
            Assert.Equal("Could not get transaction (Create=False)", missing.Message);

            // The failure inside the nested transaction, not a follow-up one, reaches the caller.
            Assert.Throws<ArgumentNullException>(() => TransactionManager.InTransaction(() => database.Save(null)));
            // After the failed call, the manager still opens and runs a transaction normally.
            Assert.NotNull(TransactionManager.InTransaction(() => database.GetPatients()));
        }
    }
}
