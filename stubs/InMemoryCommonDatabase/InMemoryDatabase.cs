// Stand-in for the host programs that implement the SELDAVEX common database (Atlas, Noah), which
// are not here: a plain in-memory database that stores and returns what it is given.

using System;
using SELDAVEX.Common.DatabaseInterface;

namespace InMemoryCommonDatabase
{
    /// <summary>
    /// The host's database: the examiner and patient selected in it, and a patient picker standing in
    /// for the host's picker window.
    /// </summary>
    public class InMemoryDatabase : IDatabase
    {
        private IPatient selectedPatient;

        public InMemoryDatabase(DatabaseType databaseType)
        {
            DatabaseType = databaseType;
        }

        public event Action<int, int> PatientChanged;

        public DatabaseType DatabaseType { get; }

        public IExaminer SelectedExaminer { get; set; }

        /// <summary>
        /// Selecting another patient raises PatientChanged with the previous and the new id (0 for
        /// none).
        /// </summary>
        public IPatient SelectedPatient
        {
            get => selectedPatient;
            set
            {
                if (value == selectedPatient)
                {
                    return;
                }
                int previousId = selectedPatient?.Id ?? 0;
                selectedPatient = value;
                PatientChanged?.Invoke(previousId, value?.Id ?? 0);
            }
        }

        /// <summary>
        /// What the user picks in the host's picker: a patient, or null for a cancelled pick.
        /// </summary>
        public Func<IPatient> PatientPicker { get; set; }

        public bool ShowPatientSelector()
        {
            IPatient picked = PatientPicker?.Invoke();
            if (picked == null)
            {
                return false;
            }
            SelectedPatient = picked;
            return true;
        }
    }
}
