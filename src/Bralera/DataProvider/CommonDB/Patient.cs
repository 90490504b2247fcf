/*
 * Holds a patient as auto-properties filled by PatientBuilder.FromCommonDbPatient. That method
 * reads each same-named property from the source by reflection and substitutes the type's default
 * when the getter throws NullReferenceException. A null string, a zero or DateTime.MinValue here
 * can therefore come either from the source value itself or from a source getter that failed.
 */
using System;
using Bralera.DataProvider.Abstract;
using System.Collections.Generic;

namespace Bralera.DataProvider.CommonDB
{
    /// <summary>
    /// Patient model filled by PatientBuilder.
    /// </summary>
    internal class Patient : Bralera.DataProvider.IPatient
    {
        /// <summary>
        /// Active is never set by PatientBuilder, so it stays null after mapping.
        /// </summary>
        public bool? Active
        {
            get;
            set;
        }

        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string BillingNumber { get; set; }
        /// <summary>
        /// Non-nullable, so a failed read becomes DateTime.MinValue rather than null.
        /// </summary>
        public DateTime BirthDate { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public int CountryId { get; set; }
        public string County { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// CustomData is not mapped and stays null after building.
        /// </summary>
        public Dictionary<string, string> CustomData { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Same as BirthDate: a failed read yields DateTime.MinValue.
        /// </summary>
        public DateTime ExpectedBirthDate { get; set; }
        public string Fax { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Set from the source enum through CommonDbGenderResolver, where Female and Male map to
        /// themselves and Unknown maps to None.
        /// </summary>
        public Gender Gender { get; set; }
        /// <summary>
        /// A failed read leaves 0.
        /// </summary>
        public int Id { get; set; }
        public string ImportSource { get; set; }
        public string Initials { get; set; }
        public string InsuranceNumber { get; set; }
        public string Insurer { get; set; }
        public bool IsImported { get; set; }
        public bool IsInsured { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// The lower-case n matters, because the builder looks up the source property by this exact
        /// name.
        /// </summary>
        public string Middlename { get; set; }
        public string Mobile { get; set; }
        public string MothersName { get; set; }
        public string Municipal { get; set; }
        public string Occupation { get; set; }
        public string PatientNo { get; set; }
        public string Phone { get; set; }
        public string Physician { get; set; }
        public string ReferredBy { get; set; }
        public string Remarks { get; set; }
        public string Salutation { get; set; }
        /// <summary>
        /// SelectedSession has no setter and no initializer, so it is always null.
        /// </summary>
        public ISession SelectedSession { get; }
        public string SocialSecurityNumber { get; set; }
        public string State { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// A failed read leaves Guid.Empty.
        /// </summary>
        public Guid UniqueId { get; set; }
        public DateTime UpdateDate { get; set; }
        public string XmlInfo { get; set; }
        public string ZipCode { get; set; }
    }
}
