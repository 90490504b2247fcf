/*
 * Patient row for selection lists whose identity is its Guid alone: ==, !=, Equals and GetHashCode
 * all compare or hash only Guid, so two instances with different field values but the same Guid
 * are equal. IsSelected is a plain property that raises no change notification.
 */
using System;
using System.Collections.Generic;

namespace Bralera.DataProvider.DataTransferObjects.Patients
{
    public class SelectingPatientDTO
    {
        private bool isSelected;
        
        public bool? Active { get; set; }

        public string Address { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string BillingNumber { get; set; }

        public DateTime BirthDate { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public int CountryId { get; set; }

        public string County { get; set; }

        public IList<ICustomAttributeValue> CustomAttributeValues { get; set; }

        public IPatient DatabasePatient { get; set; }

        public DateTime DateOfJoin { get; set; }

        public DateTime DateOfLeft { get; set; }

        public string Email { get; set; }

        public string EmploymentStatus { get; set; }

        public string FirstName { get; set; }

        public Gender Gender { get; set; }

        public Guid Guid { get; set; }

        public int Id { get; set; }

        public string InsuranceNumber { get; set; }

        public string LastName { get; set; }

        public string Middlename { get; set; }

        public string PatientIdentifier { get; set; }

        public string PatientNo { get; set; }

        public string Phone { get; set; }

        public string ReasonForLeaving { get; set; }

        public bool IsSelected { get => isSelected; set => isSelected = value; }

        public DateTime? RecallDate { get; set; }

        public IEnumerable<ISession> Sessions { get; set; }

        public string Title { get; set; }

        public Guid UniqueId { get; set; }

        public string XmlInfo { get; set; }

        public string ZipCode { get; set; }

        /// <summary>
        /// Returns false for null and for a Guid equal to default(Guid).
        /// </summary>
        public static bool IsNotDefaultPatient(SelectingPatientDTO selectingPatientDTO) => !(selectingPatientDTO is null) && selectingPatientDTO.Guid != default;

        public static bool operator !=(SelectingPatientDTO left, SelectingPatientDTO right) => !(left == right);

        /// <summary>
        /// Handles nulls first, so the Guid comparison never dereferences null; two instances that
        /// both hold default(Guid) compare equal.
        /// </summary>
        public static bool operator ==(SelectingPatientDTO left, SelectingPatientDTO right)
        {
            // True exactly when one side is null: left null and right non-null gives true ^ false,
            // so the method returns false.
            if (left is null ^ right is null)
            {
                return false;
            }

            if ((left is null) && (right is null))
            {
                return true;
            }

            return left.Guid == right.Guid;
        }

        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            // Delegates to == so that Equals and the operators cannot disagree.
            return obj is SelectingPatientDTO s && this == s;
        }

        /// <summary>
        /// Hashing only Guid keeps equal instances in the same bucket; changing Guid while the
        /// object is in a hash set or is a dictionary key makes it impossible to find.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Guid);
    }
}
