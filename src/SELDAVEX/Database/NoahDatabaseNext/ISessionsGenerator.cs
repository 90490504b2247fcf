using System;
using System.Collections.Generic;

using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// One module's translation between its sessions and Noah actions.
    /// </summary>
    public interface ISessionsGenerator
    {
        /// <summary>
        /// The module's sessions made from the actions of the current Noah client; null when there
        /// are none.
        /// </summary>
        List<ISession> CreateSessionList();

        /// <summary>
        /// Fills the session from its stored actions (data actions first, then the journal).
        /// </summary>
        bool Load(IEnumerable<INoahXAction> actions, ISession destination);

        /// <summary>
        /// New unbound actions holding the session, in the order A, B, journal.
        /// </summary>
        IEnumerable<INoahXAction> Save(ISession session, DateTime groupId);

        /// <summary>
        /// Writes the session again into its stored actions.
        /// </summary>
        void Update(INoahXAction objA, INoahXAction objB, INoahXAction objC, ISession source);

        /// <summary>
        /// Deletes the session's stored actions.
        /// </summary>
        void Remove(INoahXAction objA, INoahXAction objB, INoahXAction journal);
    }
}
