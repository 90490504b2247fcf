/*
 * Holds one patient's identity, contact, employment, insurance and admin data together with their
 * sessions and custom attribute values. AmpliSessions starts as an empty list, while
 * CustomAttributeValues stays null until assigned; TaldeTecExtendedPatientView inherits all of it
 * and adds summary values.
 */
using System;
using System.Collections.Generic;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "patient", "Patients", true)]
    public class TaldeTecPatient : TaldeTecObject, IPatient
    {
        /// <summary>
        /// One of several identifiers on the record, alongside PatientNo, UniqueId and the
        /// inherited Guid and Id; TaldeTecPatientIdentifierView exposes a field of the same name.
        /// </summary>
        public string PatientIdentifier { get; set; }
        /// <summary>
        /// Initialised to an empty list so sessions can be added to a new patient without a null
        /// check.
        /// </summary>
        public ICollection<TaldeTecSession> AmpliSessions { get; set; } = new List<TaldeTecSession>();
        public bool? Active { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string BillingNumber { get; set; }
        /// <summary>
        /// BirthDate and ExpectedBirthDate are non-nullable and read DateTime.MinValue when never
        /// set, while the join, leave and recall dates use null for absence.
        /// </summary>
        public DateTime BirthDate { get; set; }
        public string City { get; set; }
        public string Company { get; set; }
        public string Country { get; set; }
        public int CountryId { get; set; }
        public string County { get; set; }

        /// <summary>
        /// Not initialised, so it is null on a new patient until assigned; check before iterating.
        /// </summary>
        public ICollection<TaldeTecPatientCustomAttributeValue> CustomAttributeValues { get; set; }

        public DateTime? DateOfJoin { get; set; }
        public DateTime? DateOfLeft { get; set; }
        public string Department { get; set; }
        public string Email { get; set; }
        public string EmploymentStatus { get; set; }
        public DateTime ExpectedBirthDate { get; set; }
        public string Fax { get; set; }
        public string FirstName { get; set; }
        public Gender Gender { get; set; }
        public string ImportSource { get; set; }
        public string Initials { get; set; }
        public string InsuranceNumber { get; set; }
        public string Insurer { get; set; }
        public bool IsImported { get; set; }
        public bool IsInsured { get; set; }
        public string JobTitle { get; set; }
        public string LastName { get; set; }
        public string Location { get; set; }
        public string Middlename { get; set; }
        public string Mobile { get; set; }
        public string MothersName { get; set; }
        public string Municipal { get; set; }
        public string Occupation { get; set; }
        public string PatientNo { get; set; }
        public string Phone { get; set; }
        public string Physician { get; set; }
        public string ReasonForLeaving { get; set; }
        public DateTime? RecallDate { get; set; }
        public string ReferredBy { get; set; }
        public string Remarks { get; set; }
        public string ReasonForDeletion { get; set; }
        public string Salutation { get; set; }
        /// <summary>
        /// Typed as the ISession interface rather than TaldeTecSession.
        /// </summary>
        public ISession SelectedSession { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string State { get; set; }
        public string Title { get; set; }
        public Guid UniqueId { get; set; }
        public string XmlInfo { get; set; }
        public string ZipCode { get; set; }
    }
}
