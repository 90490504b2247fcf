// Stand-in for the Noah module interface (NoahX), written from its callers (parts 044 and 045): the
// interfaces through which a module reads and writes the Noah host's clients, sessions and actions,
// and the module's own connection to Noah, which reaches the Noah that a test or try prepared.
// The callers name them in this namespace.

using System;
using System.Collections.Generic;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// A module's connection to Noah: the client (patient) selected in Noah, the Noah session new
    /// actions go to, the user logged in to Noah, and new unbound actions.
    /// </summary>
    public interface INoahXModuleInterface
    {
        INoahXClient CurrentClient { get; }

        INoahXSession CurrentSession { get; }

        INoahXUser CurrentUser { get; }

        /// <summary>
        /// A new action, not yet stored; it is stored by adding it to a session's actions.
        /// </summary>
        INoahXAction CreateAction();
    }

    /// <summary>
    /// A module's own connection to Noah, made when Noah handed it none: it reaches the Noah
    /// running here, <see cref="Instance"/> (set by the test or try that prepared it).
    /// </summary>
    public static class NoahXConnection
    {
        public static INoahXModuleInterface Instance { get; set; }

        public static INoahXModuleInterface Connect()
        {
            return Instance ?? throw new InvalidOperationException("Noah is not running.");
        }
    }

    /// <summary>
    /// A client (patient) in Noah.
    /// </summary>
    public interface INoahXClient
    {
        string FirstName { get; }

        string LastName { get; }

        IEnumerable<INoahXSession> Sessions { get; }
    }

    /// <summary>
    /// A Noah session of a client: the actions stored on one visit.
    /// </summary>
    public interface INoahXSession
    {
        INoahXActions Actions { get; }
    }

    /// <summary>
    /// The actions of a Noah session.
    /// </summary>
    public interface INoahXActions : IEnumerable<INoahXAction>
    {
        /// <summary>
        /// Stores an unbound action in this session; returns the ID Noah gives it.
        /// </summary>
        int Add(INoahXAction action);
    }

    /// <summary>
    /// One stored result of a module: its data type, public data (in a HIMSA format other modules
    /// can read) and private data (the module's own).
    /// </summary>
    public interface INoahXAction
    {
        int ID { get; }

        /// <summary>
        /// The Noah id of the module that stored the action.
        /// </summary>
        int ModuleID { get; }

        INoahXDataType DataType { get; }

        string Description { get; set; }

        object PublicData { get; set; }

        object PrivateData { get; set; }

        /// <summary>
        /// Groups the actions stored together.
        /// </summary>
        DateTime ActionGroup { get; set; }

        DateTime CreateDate { get; }

        DateTime LastModifiedDate { get; }

        /// <summary>
        /// The initials of the Noah user who stored the action.
        /// </summary>
        string UserInitials { get; }

        /// <summary>
        /// Deletes the stored action from its session.
        /// </summary>
        void Delete();
    }

    /// <summary>
    /// The kind of data an action holds: Noah's data type code and the format of the public data.
    /// </summary>
    public interface INoahXDataType
    {
        int Code { get; set; }

        int Format { get; set; }

        int FormatExt { get; set; }
    }

    /// <summary>
    /// The user logged in to Noah.
    /// </summary>
    public interface INoahXUser
    {
        string Name { get; }

        string Initials { get; }
    }
}
