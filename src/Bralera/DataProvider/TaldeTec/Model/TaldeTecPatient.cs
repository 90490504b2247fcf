/*
 * Maps a patient record onto the Patients table, with personal, contact, insurance and import
 * fields. Sessions are stored as TaldeTec session entities and exposed through the interface-typed
 * Sessions property. Custom attribute values are kept as separate rows linked to the patient.
 * Several lookup columns carry named Index attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using ObdeVex.Common.Tools.Attributes;

namespace Bralera.DataProvider.TaldeTec.Model
{
    [Table("Patients")]
    public class TaldeTecPatient : TaldeTecObject, IPatient
    {
        /// <summary>
        /// Only AmpliSessions is pre-filled; CustomAttributeValues stays null on a new patient
        /// until something sets it.
        /// </summary>
        public TaldeTecPatient()
        {
            AmpliSessions = new List<TaldeTecSession>();
        }

        /// <summary>
        /// Nullable, unlike the other flags, so the active state can be left unset.
        /// </summary>
        public bool? Active { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public ICollection<TaldeTecSession> AmpliSessions { get; set; }
        public string BillingNumber { get; set; }
        /// <summary>
        /// Non-nullable DateTime: an unset birth date or expected birth date holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime BirthDate { get; set; }
        [Index("Index_City")]
        public string City { get; set; }
        public string Country { get; set; }
        public int CountryId { get; set; }
        public string County { get; set; }
        public ICollection<TaldeTecPatientCustomAttributeValue> CustomAttributeValues { get; set; }
        [Index("Index_Email")]
        public string Email { get; set; }
        public DateTime ExpectedBirthDate { get; set; }
        public string Fax { get; set; }
        /// <summary>
        /// FirstName and LastName share the Index_FirstName_LastName name, with LastName given 1
        /// and FirstName 2.
        /// </summary>
        [Index("Index_FirstName")]
        [Index("Index_FirstName_LastName", 2)]
        public string FirstName { get; set; }
        public Gender Gender { get; set; }
        public string ImportSource { get; set; }
        public string Initials { get; set; }
        public string InsuranceNumber { get; set; }
        public string Insurer { get; set; }
        public bool IsImported { get; set; }
        public bool IsInsured { get; set; }
        [Index("Index_LastName")]
        [Index("Index_FirstName_LastName", 1)]
        public string LastName { get; set; }
        public string Middlename { get; set; }
        public string Mobile { get; set; }
        public string MothersName { get; set; }
        public string Municipal { get; set; }
        public string Occupation { get; set; }
        public string PatientNo { get; set; }
        [Index("Index_Phone")]
        public string Phone { get; set; }
        public string Physician { get; set; }
        public string ReferredBy { get; set; }
        public string Remarks { get; set; }
        public string Salutation { get; set; }
        [Index("Index_SocialSecurityNumber")]
        public string SocialSecurityNumber { get; set; }

        public string State { get; set; }
        [PropertyNotUsedInDatabase]
        public string Title { get; set; }
        public Guid UniqueId { get; set; }
        public string XmlInfo { get; set; }
        public string ZipCode { get; set; }

        public IEnumerable<ISession> Sessions
        {
            get => AmpliSessions;
            // A value that is not an ICollection of TaldeTecSession, including null, is silently
            // ignored. The old collection is kept.
            set
            {
                if (value is ICollection<TaldeTecSession> ampliSessions)
                {
                    AmpliSessions = ampliSessions;
                }
            }
        }

        /// <summary>
        /// Set independently of Sessions; nothing here checks that it is one of this patient's
        /// sessions.
        /// </summary>
        public ISession SelectedSession { get; set; }
    }
}
