/*
 * Tests the CommonDB adapter and its readers, creators and updaters against an InMemoryDatabase
 * host. The constructor selects an examiner and the patient Ann, and gives her a saved session
 * named Visit holding one test, Tone, on ear side 1. xUnit builds a new instance for each test, so
 * every test starts from this state. The adapter shows the host's selection and follows its
 * changes. The readers return only the selected patient's data, filtered by a predicate.
 * TestCreator and SessionUpdater write new or edited data back into the host objects.
 */
using System;
using System.Linq;
using Bralera.DataProvider;
using Bralera.DataProvider.CommonDB;
using Bralera.DataProvider.TaldeTec.Shared.Model;
using InMemoryCommonDatabase;
using Xunit;
using Host = SELDAVEX.Common.DatabaseInterface;

namespace ObdeVex.Tests
{
    public class Part021CommonDbTests
    {
        /// <summary>
        /// Types with the Host alias belong to the host; unaliased ones such as Gender and ISession
        /// are the provider's own, which the adapter maps to.
        /// </summary>
        private readonly InMemoryDatabase host = new InMemoryDatabase(Host.DatabaseType.SQLite);
        private readonly InMemoryPatient ann = new InMemoryPatient { Id = 7, FirstName = "Ann", LastName = "Lee", Gender = Host.Gender.Female };

        public Part021CommonDbTests()
        {
            host.SelectedExaminer = new InMemoryExaminer { Id = 3, Name = "Dr Who" };
            host.SelectedPatient = ann;
            // Sessions and tests are created through their parent's GetInstance, and the session's
            // Save below stores it together with its test.
            Host.ISession visit = ann.GetInstance<Host.ISession>();
            visit.Name = "Visit";
            Host.ITest tone = visit.GetInstance<Host.ITest>();
            tone.Name = "Tone";
            ((InMemoryTest)tone).EarSideId = 1;
            visit.Save();
        }

        [Fact]
        public void TheAdapterPresentsTheHostSelectionAndItsChanges()
        {
            CommonDBDatabaseAdapter adapter = new CommonDBDatabaseAdapter(host);
            Assert.Equal(DatabaseType.SQLite, adapter.DatabaseType);
            Assert.Equal("Dr Who", adapter.SelectedExaminer.Name);
            Assert.Equal("Ann", adapter.SelectedPatient.FirstName);
            Assert.False(adapter.IsSelectedUserAdmin());
            // This adapter does not support SelectedUser and throws on it.
            Assert.Throws<NotSupportedException>(() => adapter.SelectedUser);

            IPatient previous = adapter.SelectedPatient;
            IPatient changedTo = null;
            adapter.PatientChanged += (before, after) => { previous = before; changedTo = after; };
            // The picker decides which patient ShowPatientSelector returns, here a new patient,
            // Bob.
            host.PatientPicker = () => new InMemoryPatient { Id = 8, FirstName = "Bob", Gender = Host.Gender.Male };

            Assert.True(adapter.ShowPatientSelector());
            // The handler is expected to get null as the earlier patient even though Ann was
            // selected, so previous is overwritten with null.
            Assert.Null(previous);
            Assert.Equal("Bob", changedTo.FirstName);
            Assert.Equal(Gender.Male, changedTo.Gender);
            Assert.Same(changedTo, adapter.SelectedPatient);
        }

        [Fact]
        public void ReadersReturnTheSelectedPatientsDataFiltered()
        {
            // Only predicate matches come back: Lee matches Ann, and Kay matches no one.
            IPatient patient = Assert.Single(new PatientReader(host).Get(p => p.LastName == "Lee"));
            Assert.Equal(7, patient.Id);
            Assert.Equal(Gender.Female, patient.Gender);
            Assert.Empty(new PatientReader(host).Get(p => p.LastName == "Kay"));
            Assert.Single(new ExaminerReader(host).Get(e => e.Id == 3));

            // Sessions and tests are read through their parent: Ann's one session, then that
            // session's one test.
            ISession session = Assert.Single(new SessionReader(host).Get(patient));
            Assert.Equal("Visit", session.Name);
            ITest test = Assert.Single(new TestReader(host).Get(session));
            Assert.Equal(1, test.EarSideId);
            Assert.Empty(new TestReader(host).Get(t => t.Name == "Speech"));
        }

        [Fact]
        public void SavedTestsBecomeHostSessionsAndSessionChangesGoBack()
        {
            ISession session = new SessionFactory().CreateNewSession();
            session.Name = "Screening";
            ITest test = new TestFactory().CreateNewTest();
            test.Name = "Tone";
            test.Data = new byte[] { 1, 2 };
            // Insert stores the session and its test under the host's selected patient, Ann, as
            // her new last session.
            new TestCreator(host).Insert(session, test);

            Host.ISession stored = ann.Sessions.Last();
            Assert.Equal("Screening", stored.Name);
            Assert.Equal(new byte[] { 1, 2 }, Assert.Single(stored.Tests).Data);
            // Reading back returns the very test object that was inserted.
            Assert.Same(test, Assert.Single(new TestReader(host).Get(session)));

            ISession read = new SessionReader(host).Get(s => s.Name == "Visit").Single();
            read.Description = "quiet room";
            // The Description change reaches Ann's first host session, the Visit made in the
            // constructor.
            new SessionUpdater().Update(read);
            Assert.Equal("quiet room", ann.Sessions.First().Description);
        }

        [Fact]
        public void ReadsAndWritesOutsideTheHostSelectionAreRefused()
        {
            // A patient that is not the host's selected patient is refused.
            Assert.Throws<ArgumentException>(() => new SessionReader(host).Get(new TaldeTecPatient()));
            Assert.Throws<Exception>(() => new TestCreator(host).Insert(null, new TestFactory().CreateNewTest()));
            // This overload of Get, taking two numbers and a string, is not supported.
            Assert.Throws<NotSupportedException>(() => new PatientReader(host).Get(0, 10, ""));
        }
    }
}
