// Stand-in for the SELDAVEX common database-interface library, written from its callers (parts 021 and 007).

using System;
using System.Collections.Generic;

namespace SELDAVEX.Common.DatabaseInterface
{
    /// <summary>
    /// A patient of the host database with its sessions. Part 021 reads the properties by name.
    /// </summary>
    public interface IPatient
    {
        int Id { get; }
        Guid UniqueId { get; }
        string Title { get; }
        string Salutation { get; }
        string FirstName { get; }
        string Middlename { get; }
        string LastName { get; }
        string Initials { get; }
        string MothersName { get; }
        Gender Gender { get; }
        DateTime BirthDate { get; }
        DateTime ExpectedBirthDate { get; }
        string PatientNo { get; }
        string SocialSecurityNumber { get; }
        string BillingNumber { get; }
        string InsuranceNumber { get; }
        string Insurer { get; }
        string Address { get; }
        string Address2 { get; }
        string Address3 { get; }
        string City { get; }
        string County { get; }
        string Municipal { get; }
        string State { get; }
        string ZipCode { get; }
        string Country { get; }
        int CountryId { get; }
        string Email { get; }
        string Fax { get; }
        string Phone { get; }
        string Mobile { get; }
        string Occupation { get; }
        string Physician { get; }
        string ReferredBy { get; }
        string Remarks { get; }
        string ImportSource { get; }
        bool IsImported { get; }
        string XmlInfo { get; }
        DateTime CreateDate { get; }
        DateTime UpdateDate { get; }

        IEnumerable<ISession> Sessions { get; }

        /// <summary>
        /// A new object of the given kind that belongs to this patient (an <see cref="ISession"/>),
        /// stored when it is saved.
        /// </summary>
        T GetInstance<T>() where T : class;
    }
}
