/*
 * Lists the supported database kinds and defines the selection contract of a database: the
 * selected examiner, patient, session and user, with an event for each change.
 */
using System;

namespace Bralera.DataProvider
{
    public enum DatabaseType
    {
        Standalone,
        Atlas,
        NOAH,
        MIA,
        Echo,
        Temporary,
        SQLite,
        SQL,
        HAT,
        IApp,
        AmpliFit
    }

    public interface IDatabase
    {
        DatabaseType DatabaseType { get; }

        event Action<IExaminer> ExaminerChanged;

        /// <summary>
        /// Raised with the previous and the new selected patient.
        /// </summary>
        event Action<IPatient, IPatient> PatientChanged;

        event Action<ISession> SessionChanged;

        /// <summary>
        /// The first argument is nullable; the second is not.
        /// </summary>
        event Action<IUser?, IUser> UserChanged;

        IExaminer SelectedExaminer { get; set; }

        IPatient SelectedPatient { get; set; }

        /// <summary>
        /// SelectedSession has no setter, so callers cannot assign it through this interface.
        /// </summary>
        ISession SelectedSession { get; }

        IUser SelectedUser { get; set; }

        bool IsSelectedUserAdmin();
    }
}
