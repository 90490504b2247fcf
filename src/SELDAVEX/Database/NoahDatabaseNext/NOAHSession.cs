/*
 * Represents one stored session as up to two data actions plus an optional journal action, read
 * from and written to the current module server through the sessions factory that
 * DependencySingleton supplies for the session's module. Field values load lazily: most content
 * getters call Load, which runs once and only when a primary action exists. Save chooses between
 * creating new actions and updating the existing ones, then refreshes the owning client's session
 * list. A small property collection exposes the alien module ID read from the primary action or
 * passed to a constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Common.Utilities;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// Implements ISession, IPropertyCollection and INotifyPropertyChanged; content reaches the
    /// fields only through the factory's Load, and the fields are written back through its Save or
    /// Update.
    /// </summary>
    public class NOAHSession : EternalMarshalByRefObject, ISession, IPropertyCollection, INotifyPropertyChanged 
    {
        protected INoahXModuleInterface noahModuleServer = null;
        public event PropertyChangedEventHandler PropertyChanged;
        protected INoahXAction noahActionA = null;
        protected INoahXAction noahActionB = null;
        /// <summary>
        /// Newest action whose data type code is 256; InitializeInternalActions keeps it apart from
        /// the two data actions, and Save stores it as the third factory action.
        /// </summary>
        protected INoahXAction journal = null;
        protected string name = "";
        protected NOAHProtocol noahProtocol = new NOAHProtocol();
        protected List<ITest> tests = new List<ITest>();
        protected ModuleId moduleId;
        protected int alienModuleID;
        /// <summary>
        /// Readonly, so it can be set only in the base constructor's switch; for example,
        /// ModuleId.Fra gives "2", and a module without a case gives "1".
        /// </summary>
        protected readonly string xmlVersion;
        protected string moduleVersion;
        protected string platform;
        protected string firmwareVersion;
        protected DateTime createDate;
        protected DateTime lastModifiedDate;
        /// <summary>
        /// Once true, Load returns at once, so values already in memory are not overwritten by the
        /// factory.
        /// </summary>
        protected bool loaded;
        /// <summary>
        /// The CreateDate setter also sets this flag, so every public constructor leaves it true
        /// and a first save passes createDate rather than the current time.
        /// </summary>
        protected bool useOwnCreateDate;
        private int id;
        private string description;
        private Guid applicationId;
        private DateTime updateDate;
        private IPatient patient;
        private string report;
        private string facility;

        /// <summary>
        /// Every public constructor chains here. Examiner is first taken from the server's current
        /// user; the two action-based constructors then replace it with the initials from the
        /// primary action.
        /// </summary>
        protected NOAHSession(INoahXModuleInterface moduleserver, ModuleId moduleId, NOAHClient owner = null)
        {
            noahModuleServer = moduleserver;
            Module = moduleId;

            switch (moduleId)
            {
                case SELDAVEX.Common.DatabaseInterface.ModuleId.Dgn:
                    xmlVersion = "";
                    break;
                case SELDAVEX.Common.DatabaseInterface.ModuleId.Fra:
                case SELDAVEX.Common.DatabaseInterface.ModuleId.Nviii:
                case SELDAVEX.Common.DatabaseInterface.ModuleId.FraOptical:
                    xmlVersion = "2";
                    break;
                case SELDAVEX.Common.DatabaseInterface.ModuleId.DemoLoaded:
                    xmlVersion = "3";
                    break;
                default:
                    xmlVersion = "1";
                    break;
            }

            Patient = owner;
            Examiner = new ExaminerLoadedFromDb(noahModuleServer.CurrentUser.Initials);
        }

        /// <summary>
        /// Sorts the given actions into the two data slots and the journal slot. The alien module
        /// ID and both dates come from the primary action, or the current time is used when there
        /// is none.
        /// </summary>
        public NOAHSession(INoahXModuleInterface moduleserver, IEnumerable<INoahXAction> actions, ModuleId moduleId, NOAHClient owner = null)
            : this(moduleserver, moduleId, owner)
        {
            InitializeInternalActions(actions);
            
            if (noahActionA != null)
            {
                alienModuleID = noahActionA.ModuleID;
            }

            name = "";
            moduleVersion = typeof(NOAHSession).Assembly.GetName().Version.ToString();

            CreateDate = noahActionA?.DisplayDateTime(moduleId) ?? DateTime.Now;
            lastModifiedDate = noahActionA?.CreateDate ?? DateTime.Now;

            Examiner = new ExaminerLoadedFromDb(noahActionA?.UserInitials);
        }

        /// <summary>
        /// Takes the two data actions as given and leaves journal null, so Save, Load and Delete
        /// pass a null journal.
        /// </summary>
        public NOAHSession(INoahXModuleInterface moduleserver, INoahXAction actionA, INoahXAction actionB, ModuleId moduleId, NOAHClient owner = null)
            : this(moduleserver, moduleId, owner)
        {
            noahActionA = actionA;
            noahActionB = actionB;

            if (noahActionA != null)
            {
                alienModuleID = noahActionA.ModuleID;
            }

            name = "";
            moduleVersion = typeof(NOAHSession).Assembly.GetName().Version.ToString();

            CreateDate = noahActionA?.DisplayDateTime(moduleId) ?? DateTime.Now;
            lastModifiedDate = noahActionA?.CreateDate ?? DateTime.Now;

            Examiner = new ExaminerLoadedFromDb(actionA?.UserInitials);
        }

        /// <summary>
        /// Builds a new, unsaved session: with no actions, IsSessionToBeCreated is true and Load
        /// returns without calling the factory.
        /// </summary>
        public NOAHSession(INoahXModuleInterface moduleserver, string sessionName, ModuleId moduleId, NOAHClient owner = null)
            : this(moduleserver, moduleId, owner)
        {
            noahActionA = null;
            noahActionB = null;
            name = sessionName;
            moduleVersion = "";
            CreateDate = DateTime.Now;
            lastModifiedDate = DateTime.Now;
        }

        public NOAHSession(INoahXModuleInterface moduleserver, string sessionName, ModuleId moduleId, int alienModuleID, NOAHClient owner = null)
            : this(moduleserver, moduleId, owner)
        {
            noahActionA = null;
            noahActionB = null;
            name = sessionName;
            moduleVersion = "";
            CreateDate = DateTime.Now;
            lastModifiedDate = DateTime.Now;
            this.alienModuleID = alienModuleID;
        }

        /// <summary>
        /// Same as the name-only constructor, but the supplied date is used for both dates, and a
        /// first save sends that date to the factory.
        /// </summary>
        public NOAHSession(INoahXModuleInterface moduleserver, string sessionName, ModuleId moduleId, DateTime createDate, NOAHClient owner = null)
            : this(moduleserver, moduleId, owner)
        {
            noahActionA = null;
            noahActionB = null;
            name = sessionName;
            moduleVersion = "";
            CreateDate = createDate;
            lastModifiedDate = createDate;
            useOwnCreateDate = true;
        }

        public bool ContainActionId(int id)
        {
            // A null action makes its ?.ID comparison null, which never equals id, so absent
            // actions never match.
            return noahActionA?.ID == id || noahActionB?.ID == id || journal?.ID == id;
        }

        protected bool Loaded
        {
            get => loaded;

            set => loaded = value;
        }

        /// <summary>
        /// ToList reads the source once for the three queries. For example, the sequence [R1, X,
        /// R2, Y, Z], where R1 and R2 have code 256, gives A = X, B = Y and journal = whichever of
        /// R1 and R2 has the later LastModifiedDate. Z is not kept.
        /// </summary>
        private void InitializeInternalActions(IEnumerable<INoahXAction> actions)
        {
            if (actions == null)
            {
                return;
            }

            var noahActions = actions.ToList();

            noahActionA = noahActions.FirstOrDefault(IsNotReportType);
            noahActionB = noahActions.Where(IsNotReportType).Skip(1).FirstOrDefault();
            journal = noahActions.Where(IsReportType).OrderBy(a => a.LastModifiedDate).LastOrDefault();
        }

        private bool IsReportType(INoahXAction action)
        {
            return action.DataType.Code == 256;
        }

        private bool IsNotReportType(INoahXAction action)
        {
            return !IsReportType(action);
        }

        /// <summary>
        /// FirstOrDefault returns the enum's zero value when the module is not in the list, so the
        /// comparison with 0 tests whether it is present.
        /// </summary>
        private bool IsModuleSupported(ModuleId module)
        {
#pragma warning disable S2589
            return DependencySingleton.Instance.SupportedModules.FirstOrDefault(x => x == module) != 0;
#pragma warning restore S2589
        }

        /// <summary>
        /// Does nothing without a current client. A session with no data actions is created, and
        /// any other session is updated. Afterwards the owner reloads its list for this module,
        /// raises its change event and clears its selection.
        /// </summary>
        internal virtual void Save()
        {
            if (noahModuleServer.CurrentClient == null)
            {
                return;
            }
            
            if (IsSessionToBeCreated())
            {
                CreateAndSaveSession();               
            }
            else
            {
                UpdateExistingSession();
            }

            // Patient is set only from the constructors' NOAHClient owner, so the cast matches
            // whatever was assigned.
            if (Patient != null)
            {
                ((NOAHClient)Patient).ReinitializeSessionList(Module);
                ((NOAHClient)Patient).FireSessionsChanged();
                ((NOAHClient)Patient).SelectedSession = null;
            }
        }

        private void UpdateExistingSession()
        {
            // Load first, so any field not yet read from the stored actions is filled in before
            // the factory writes the session back.
            if (!Loaded)
            {
                Load();
            }

            var sfac = DependencySingleton.Instance.GetSessionsFactory(moduleId, noahModuleServer);
            sfac.Update(noahActionA, noahActionB, journal, this);                            
        }

        /// <summary>
        /// The factory returns the actions to store in the order primary, secondary, journal.
        /// ElementAtOrDefault gives null for missing positions, and a null result leaves all three
        /// slots null.
        /// </summary>
        private void CreateAndSaveSession()
        {
            var sfac = DependencySingleton.Instance.GetSessionsFactory(moduleId, noahModuleServer);
            var actions = sfac.Save(this, useOwnCreateDate ? createDate : DateTime.Now);

            noahActionA = SaveUnboundAction(actions?.ElementAtOrDefault(0));
            noahActionB = SaveUnboundAction(actions?.ElementAtOrDefault(1));
            journal = SaveUnboundAction(actions?.ElementAtOrDefault(2));                    

            // The in-memory values are what was just saved, so reloading them is not needed.
            Loaded = true;
        }

        /// <summary>
        /// Adds the action to the server's current session, then looks it up by the returned ID so
        /// that the stored instance is kept rather than the unbound one.
        /// </summary>
        private INoahXAction SaveUnboundAction(INoahXAction unboundAction)
        {
            if (unboundAction != null)
            {
                var actionId = noahModuleServer.CurrentSession.Actions.Add(unboundAction);
                return noahModuleServer.CurrentSession.Actions.FirstOrDefault(act => act.ID == actionId);
            }

            return null;
        }

        private bool IsSessionToBeCreated()
        {
            return noahActionA == null && noahActionB == null;
        }

        /// <summary>
        /// The checks run in this order: unsupported module, then already loaded or no primary
        /// action. Loaded is set before the factory call, so any getter reached during that call
        /// returns at once instead of loading again.
        /// </summary>
        internal virtual void Load()
        {
            if (!IsModuleSupported(Module))
            {
                return;
            }

            if (Loaded == true
                || noahActionA == null)
            {
                return;
            }

            Loaded = true;

            var sfac = DependencySingleton.Instance.GetSessionsFactory(moduleId, noahModuleServer);
            sfac.Load(new List<INoahXAction> { noahActionA, noahActionB, journal }, this);
        }

        public int Id
        {
            get => id;
            private set => id = value;
        }

        public string Name
        {
            get
            {
                Load();

                return name;
            }

            set => name = value;
        }

        public string Description
        {
            get
            {
                Load();
                return description;
            }

            set => description = value;
        }

        public string Report
        {
            get
            {
                Load();
                return report;
            }

            set => report = value;
        }

        public string ReportPath { get; set; }

        public string Facility
        {
            get
            {
                Load();
                return facility;
            }

            set => facility = value;
        }

        public string ScreenerName { get; set; }

        public string Image { get; set; }

        /// <summary>
        /// Backing enum for the Guid-typed ModuleId property, which converts in both directions.
        /// </summary>
        protected ModuleId Module 
        { 
            get => moduleId;
            set => moduleId = value;
        }

        public Guid ModuleId
        {
            get => Module.ToGuid();
            set => Module = value.ToModuleIdEnum();
        }

        public Guid ApplicationId
        {
            get => applicationId;
            set => applicationId = value;
        }

        /// <summary>
        /// Assigning a date here also marks it as the one a first save should use.
        /// </summary>
        public DateTime CreateDate
        {
            get => createDate;

            set
            {
                createDate = value;
                useOwnCreateDate = true;
            }
        }

        public DateTime UpdateDate
        {
            get => updateDate;
            set => updateDate = value;
        }

        /// <summary>
        /// The getter loads first so the protocol holds stored content; replacing the protocol
        /// object is refused.
        /// </summary>
        public IProtocol Protocol
        {
            get
            {
                Load();
                return noahProtocol;
            }
            set => throw new NotSupportedException();
        }

        public IExaminer Examiner { get; }

        public IPatient Patient
        {
            get => patient;

            private set => patient = value;
        }

        public IEnumerable<ITest> Tests
        {
            get
            {
                Load();
                return tests;
            }
        }

        /// <summary>
        /// isLogging is ignored; this overload just runs the internal Save.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Global")]
        public void Save(bool isLogging = true)
        {
            Save();
        }

        /// <summary>
        /// The stored actions are removed through the factory. The in-memory action fields are left
        /// as they are.
        /// </summary>
        public void Delete()
        {
            if (noahModuleServer.CurrentClient == null)
            {
                return;
            }

            var sfac = DependencySingleton.Instance.GetSessionsFactory(moduleId, noahModuleServer);
            sfac.Remove(noahActionA, noahActionB, journal);            
        }

        public void Update()
        {
            Save();
        }

        /// <summary>
        /// Only ITest is supported: a new NOAHTest is added to tests, so Tests and later saves
        /// include it. Any other type gives null.
        /// </summary>
        public T GetInstance<T>()
            where T : class
        {
            var type = typeof(T);

            if (type == typeof(ITest))
            {
                var retvalInstance = new NOAHTest("");

                tests.Add(retvalInstance);

                return retvalInstance as T;
            }

            return null;
        }

        public int MajorVersion { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public int MinorVersion { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public byte[] MetaData { get; set; }

        public IEnumerable<string> PropertyNames => new[] { "AlienModuleID" };

        public bool PropertyExists(string propertyName)
        {
            if (propertyName == "AlienModuleID")
            {
                return true;
            }

            return false;
        }

        public Type GetPropertyType(string propertyName)
        {
            if (propertyName == "AlienModuleID")
            {
                return typeof(int);
            }

            return null;
        }

        /// <summary>
        /// Read-only, with one key: "AlienModuleID" returns the boxed int, which is 0 when neither
        /// a primary action nor the constructor supplied one.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                if (propertyName == "AlienModuleID")
                {
                    return alienModuleID;
                }

                throw new NotSupportedException("The property is not supported.");
            }

            set => throw new NotSupportedException("The property is not supported.");
        }

        /// <summary>
        /// Uses DateTime's default format, so the text depends on the current culture.
        /// </summary>
        public override string ToString()
        {
            return CreateDate.ToString();
        }
    }
}
