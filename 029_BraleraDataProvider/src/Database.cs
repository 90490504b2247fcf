using Bralera.DataProvider.Model.EventArgs;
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
        Temporary
    }

    public interface IDatabase
    {
        DatabaseType DatabaseType { get; }

        event Action<IExaminer> ExaminerChanged;

        event Action<PatientChangedEventArgs> PatientChanged;

        event Action<ISession> SessionChanged;

        /// <summary>
        /// The first user argument is nullable and the second is not, so handlers must accept a
        /// null first user.
        /// </summary>
        event Action<IUser?, IUser> UserChanged;

        IExaminer SelectedExaminer { get; set; }

        IPatient SelectedPatient { get; set; }

        /// <summary>
        /// Read-only in this contract, unlike the other selected entities.
        /// </summary>
        ISession SelectedSession { get; }

        IUser SelectedUser { get; set; }

        bool IsSelectedUserAdmin();
    }
}
