using System;
using System.Collections.Generic;

using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// The client selected in Noah as a patient of one module: its sessions are the module's
    /// sessions made from the client's Noah actions, and a new session is a session of that module.
    /// The names are read from the client in Noah on every access; the other personal fields are
    /// plain in-memory values.
    /// </summary>
    public class NOAHClient : IPatient
    {
        private readonly INoahXModuleInterface noahModuleServer;
        private readonly ModuleId moduleId;
        private List<ISession> sessions;

        public NOAHClient(INoahXModuleInterface moduleserver, ModuleId moduleId)
        {
            noahModuleServer = moduleserver;
            this.moduleId = moduleId;
        }

        /// <summary>
        /// Raised by <see cref="FireSessionsChanged"/> after the session list was rebuilt.
        /// </summary>
        public event EventHandler SessionsChanged;

        public ISession SelectedSession { get; set; }

        /// <summary>
        /// Made from Noah on the first read and again by <see cref="ReinitializeSessionList"/>.
        /// </summary>
        public IEnumerable<ISession> Sessions
        {
            get
            {
                if (sessions == null)
                {
                    ReinitializeSessionList(moduleId);
                }

                return sessions;
            }
        }

        /// <summary>
        /// Makes the session list again from the current Noah client, through the module's
        /// sessions factory.
        /// </summary>
        public void ReinitializeSessionList(ModuleId module)
        {
            sessions = DependencySingleton.Instance.GetSessionsFactory(module, noahModuleServer).CreateSessionList() ?? new List<ISession>();
        }

        public void FireSessionsChanged()
        {
            SessionsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only ISession is supported: a new, unsaved session of this client's module. Any other type
        /// returns null.
        /// </summary>
        public T GetInstance<T>()
            where T : class
        {
            if (typeof(T) == typeof(ISession))
            {
                return new NOAHSession(noahModuleServer, "", moduleId, this) as T;
            }

            return null;
        }

        public int Id { get; set; }
        public Guid UniqueId { get; set; }
        public string Title { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get => noahModuleServer.CurrentClient.FirstName; set { } }
        public string Middlename { get; set; }
        public string LastName { get => noahModuleServer.CurrentClient.LastName; set { } }
        public string Initials { get; set; }
        public string MothersName { get; set; }
        public Gender Gender { get; set; }
        public DateTime BirthDate { get; set; }
        public DateTime ExpectedBirthDate { get; set; }
        public string PatientNo { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string BillingNumber { get; set; }
        public string InsuranceNumber { get; set; }
        public string Insurer { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string Municipal { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public int CountryId { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Occupation { get; set; }
        public string Physician { get; set; }
        public string ReferredBy { get; set; }
        public string Remarks { get; set; }
        public string ImportSource { get; set; }
        public bool IsImported { get; set; }
        public string XmlInfo { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
