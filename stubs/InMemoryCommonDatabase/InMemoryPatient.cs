// Stand-in for the host programs that implement the SELDAVEX common database (Atlas, Noah), which
// are not here: a plain in-memory database that stores and returns what it is given.

using System;
using System.Collections.Generic;
using SELDAVEX.Common.DatabaseInterface;

namespace InMemoryCommonDatabase
{
    public class InMemoryPatient : IPatient
    {
        private readonly List<ISession> sessions = new List<ISession>();

        public int Id { get; set; }
        public Guid UniqueId { get; set; }
        public string Title { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string Middlename { get; set; }
        public string LastName { get; set; }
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

        /// <summary>
        /// The sessions stored for this patient, in the order they were first saved.
        /// </summary>
        public IEnumerable<ISession> Sessions => sessions;

        /// <summary>
        /// A new session of this patient; it is stored when it is saved.
        /// </summary>
        public T GetInstance<T>() where T : class
        {
            if (typeof(T) != typeof(ISession))
            {
                throw new NotSupportedException("A patient makes sessions only, not " + typeof(T).Name);
            }
            return new InMemorySession(this) as T;
        }

        internal void Store(ISession session)
        {
            if (!sessions.Contains(session))
            {
                sessions.Add(session);
            }
        }
    }
}
