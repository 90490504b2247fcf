// Stand-in for Noah, the hearing-care host program that is not here: a plain in-memory Noah behind
// the Noah module interface (NoahX). It keeps the selected client, its names, its sessions and the
// sessions' actions as given, the user logged in and the id of the module connected to it.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELDAVEX.Database.NoahDatabaseNext;

namespace InMemoryCommonDatabase
{
    /// <summary>
    /// Noah as one module sees it: the module's Noah id stamps the actions it creates.
    /// </summary>
    public class InMemoryNoah : INoahXModuleInterface
    {
        private int lastActionId;

        public InMemoryNoah(int moduleId)
        {
            ModuleId = moduleId;
        }

        /// <summary>
        /// The Noah id of the connected module.
        /// </summary>
        public int ModuleId { get; }

        /// <summary>
        /// The client selected in Noah (null for none).
        /// </summary>
        public InMemoryNoahClient CurrentClient { get; set; }

        /// <summary>
        /// The session of the current client that new actions go to.
        /// </summary>
        public InMemoryNoahSession CurrentSession { get; set; }

        public InMemoryNoahUser CurrentUser { get; set; } = new InMemoryNoahUser();

        INoahXClient INoahXModuleInterface.CurrentClient => CurrentClient;

        INoahXSession INoahXModuleInterface.CurrentSession => CurrentSession;

        INoahXUser INoahXModuleInterface.CurrentUser => CurrentUser;

        public INoahXAction CreateAction()
        {
            return new InMemoryNoahAction(ModuleId);
        }

        /// <summary>
        /// Adds a client with a new session, selects both and returns the client.
        /// </summary>
        public InMemoryNoahClient SelectNewClient()
        {
            InMemoryNoahClient client = new InMemoryNoahClient(this);
            CurrentClient = client;
            CurrentSession = client.NewSession();
            return client;
        }

        internal int NextActionId()
        {
            return ++lastActionId;
        }
    }

    public class InMemoryNoahClient : INoahXClient
    {
        private readonly InMemoryNoah noah;
        private readonly List<InMemoryNoahSession> sessions = new List<InMemoryNoahSession>();

        public InMemoryNoahClient(InMemoryNoah noah)
        {
            this.noah = noah;
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public IEnumerable<INoahXSession> Sessions => sessions;

        /// <summary>
        /// A new, empty session of this client, after its others.
        /// </summary>
        public InMemoryNoahSession NewSession()
        {
            InMemoryNoahSession session = new InMemoryNoahSession(noah);
            sessions.Add(session);
            return session;
        }
    }

    public class InMemoryNoahSession : INoahXSession
    {
        public InMemoryNoahSession(InMemoryNoah noah)
        {
            Actions = new InMemoryNoahActions(noah);
        }

        public INoahXActions Actions { get; }
    }

    /// <summary>
    /// The actions of a session in the order they were stored.
    /// </summary>
    public class InMemoryNoahActions : INoahXActions
    {
        private readonly InMemoryNoah noah;
        private readonly List<InMemoryNoahAction> actions = new List<InMemoryNoahAction>();

        public InMemoryNoahActions(InMemoryNoah noah)
        {
            this.noah = noah;
        }

        /// <summary>
        /// Stores the action: it gets the next ID, the current user's initials and the time as its
        /// create and last modified dates.
        /// </summary>
        public int Add(INoahXAction action)
        {
            InMemoryNoahAction stored = (InMemoryNoahAction)action;
            if (stored.Owner != null)
            {
                throw new InvalidOperationException("The action is stored already.");
            }
            stored.ID = noah.NextActionId();
            stored.UserInitials = noah.CurrentUser?.Initials;
            stored.CreateDate = DateTime.Now;
            stored.LastModifiedDate = stored.CreateDate;
            stored.Owner = this;
            actions.Add(stored);
            return stored.ID;
        }

        internal void Remove(InMemoryNoahAction action)
        {
            actions.Remove(action);
            action.Owner = null;
        }

        public IEnumerator<INoahXAction> GetEnumerator()
        {
            return actions.Cast<INoahXAction>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// An action; a stored one changes in its session as its members are set.
    /// </summary>
    public class InMemoryNoahAction : INoahXAction
    {
        private object publicData;
        private object privateData;

        /// <summary>
        /// A new action of the module with the given Noah id.
        /// </summary>
        public InMemoryNoahAction(int moduleId)
        {
            ModuleID = moduleId;
        }

        public int ID { get; internal set; }

        public int ModuleID { get; }

        public INoahXDataType DataType { get; } = new InMemoryNoahDataType();

        public string Description { get; set; }

        public object PublicData
        {
            get => publicData;
            set
            {
                publicData = value;
                Modified();
            }
        }

        public object PrivateData
        {
            get => privateData;
            set
            {
                privateData = value;
                Modified();
            }
        }

        public DateTime ActionGroup { get; set; }

        public DateTime CreateDate { get; internal set; }

        public DateTime LastModifiedDate { get; internal set; }

        public string UserInitials { get; internal set; }

        /// <summary>
        /// The actions of the session the action is stored in; null while it is not stored.
        /// </summary>
        internal InMemoryNoahActions Owner { get; set; }

        public void Delete()
        {
            if (Owner == null)
            {
                throw new InvalidOperationException("The action is not stored.");
            }
            Owner.Remove(this);
        }

        private void Modified()
        {
            if (Owner != null)
            {
                LastModifiedDate = DateTime.Now;
            }
        }
    }

    public class InMemoryNoahDataType : INoahXDataType
    {
        public int Code { get; set; }

        public int Format { get; set; }

        public int FormatExt { get; set; }
    }

    public class InMemoryNoahUser : INoahXUser
    {
        public string Name { get; set; }

        public string Initials { get; set; }
    }
}
