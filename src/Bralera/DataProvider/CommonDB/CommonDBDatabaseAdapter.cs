/*
 * Presents a CommonDB database as this library's IDatabase and tracks a selected examiner and
 * patient. The constructor maps the source's database type and seeds both selections from the
 * readers. It also subscribes to the source's patient changes, which rebuild the patient and raise
 * PatientChanged with a null previous patient. SelectedSession always returns null, and
 * SelectedUser throws on get and set.
 */
using System;
using Bralera.DataProvider.Abstract;
using System.Linq;

namespace Bralera.DataProvider.CommonDB
{
    public class CommonDBDatabaseAdapter : IDatabase
    {
        DatabaseType databaseType;

        IExaminer selectedExaminer;
        IPatient selectedPatient;

        SELDAVEX.Common.DatabaseInterface.IDatabase source;

        public event Action<IExaminer> ExaminerChanged;
        public event Action<IPatient, IPatient> PatientChanged;
        public event Action<ISession> SessionChanged;
        public event Action<IUser, IUser> UserChanged;

        public DatabaseType DatabaseType => databaseType;

        public IExaminer SelectedExaminer { get => selectedExaminer; set => selectedExaminer = value; }
        public IPatient SelectedPatient { get => selectedPatient; set => selectedPatient = value; }
        public ISession SelectedSession => null;
        public IUser SelectedUser { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public CommonDBDatabaseAdapter(SELDAVEX.Common.DatabaseInterface.IDatabase source)
        {
            this.source = source;

            // A source type other than SQLite or SQL leaves databaseType at its enum default; the
            // two-argument constructor replaces it anyway.
            switch(source.DatabaseType)
            {
                case SELDAVEX.Common.DatabaseInterface.DatabaseType.SQLite: databaseType = DatabaseType.SQLite; break;
                case SELDAVEX.Common.DatabaseInterface.DatabaseType.SQL: databaseType = DatabaseType.SQL; break;
            }

            // With no predicate each reader returns a one-element array built from the source's
            // current selection, so FirstOrDefault takes that element.
            selectedExaminer = new ExaminerReader(source).Get().FirstOrDefault();
            selectedPatient = new PatientReader(source).Get().FirstOrDefault();

            source.PatientChanged += Source_PatientChanged;
        }

        /// <summary>
        /// For a host whose kind the source does not report (Atlas, Noah): the adapter reports
        /// <paramref name="databaseType"/>.
        /// </summary>
        public CommonDBDatabaseAdapter(SELDAVEX.Common.DatabaseInterface.IDatabase source, DatabaseType databaseType)
            : this(source)
        {
            // Runs after this(source) has finished, so this value replaces whatever the switch
            // set.
            this.databaseType = databaseType;
        }

        public bool IsSelectedUserAdmin() => false;

        public bool ShowPatientSelector() => source.ShowPatientSelector();

        /// <summary>
        /// Both ids are ignored; the patient is rebuilt from the source's current selection
        /// instead.
        /// </summary>
        private void Source_PatientChanged(int arg1, int arg2)
        {
            selectedPatient = PatientBuilder.FromCommonDbPatient(source.SelectedPatient);

            PatientChanged?.Invoke(null, selectedPatient);
        }
    }
}
