// Stand-in for the SELDAVEX common database-interface library, written from its callers (parts 021 and 007).

using System;

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// A host's patient database: its engine, the examiner and patient selected in the host, and
    /// the host's own patient picker.
    /// </summary>
    public interface IDatabase
    {
        DatabaseType DatabaseType { get; }

        IExaminer SelectedExaminer { get; }

        IPatient SelectedPatient { get; }

        /// <summary>
        /// Raised with the ids of the previous and the new selected patient.
        /// </summary>
        event Action<int, int> PatientChanged;

        /// <summary>
        /// Opens the host's patient picker; true when a patient was picked.
        /// </summary>
        bool ShowPatientSelector();
    }
}
