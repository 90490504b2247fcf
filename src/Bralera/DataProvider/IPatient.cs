using System;

namespace Bralera.DataProvider
{
    /// <summary>
    /// Patient database representation. The getter and setter logic should not be added here.
    /// Additional logic can be done in the concrete version in the future.
    /// </summary>
    public interface IPatient
    {
        int Id { get; set; }

        /// <summary>
        /// Nullable, so null is a third state apart from true and false.
        /// </summary>
        bool? Active { get; set; }

        /// <summary>
        /// Street and house number.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Apartment number.
        /// </summary>
        string Address2 { get; set; }

        /// <summary>
        /// Province.
        /// </summary>
        string Address3 { get; set; }

        /// <summary>
        /// Annotated nullable, unlike most string members here, so null is an expected value.
        /// </summary>
        string? BillingNumber { get; set; }

        /// <summary>
        /// Non-nullable, so an unknown birth date can't be null and reads as DateTime.MinValue when
        /// left unset.
        /// </summary>
        DateTime BirthDate { get; set; }

        /// <summary>
        /// Village/town/city.
        /// </summary>
        string City { get; set; }

        /// <summary>
        /// Usage of [Country] depends on the [CountryID] field. The latter holds the ID of a country when an app is used for a few countries.
        /// Those IDs are NOT auto-generated and will be added by hand depending on the Country.
        /// </summary>
        string Country { get; set; }

        int CountryId { get; set; }

        /// <summary>
        /// District.
        /// </summary>
        string County { get; set; }
        
        DateTime CreateDate { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        DateTime ExpectedBirthDate { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Fax { get; set; }

        /// <summary>
        /// Given name.
        /// </summary>
        string FirstName { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT. 
        /// </summary>
        Gender Gender { get; set; }

        string ImportSource { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Initials { get; set; }

        /// <summary>
        /// Annotated nullable, like BillingNumber.
        /// </summary>
        string? InsuranceNumber { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Insurer { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        bool IsImported { get; set; }

        /// <summary>
        /// Public insured or not.
        /// </summary>
        bool IsInsured { get; set; }

        /// <summary>
        /// Surname.
        /// </summary>
        string LastName { get; set; }

        /// <summary>
        /// C# marks this as obsolete but it is the column name we have to go with.
        /// </summary>
        string Middlename { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Mobile { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string MothersName { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Municipal { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT. Was occupation
        /// </summary>
        string Occupation { get; set; }

        /// <summary>
        /// The typical ID which is enterable by the operators.
        /// </summary>
        string PatientNo { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Phone { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Physician { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string ReferredBy { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT
        /// </summary>
        string Remarks { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT. Patient's full name.
        /// </summary>
        string Salutation { get; set; }

        /// <summary>
        /// Same Patient.PatientNo
        /// </summary>
        string SocialSecurityNumber { get; set; }

        /// <summary>
        /// This was used in HTW. Removed for VT. (Atlas only)
        /// </summary>
        string State { get; set; }

        string Title { get; set; }

        /// <summary>
        /// Used to identify a certain patient across different databases.
        /// </summary>
        Guid UniqueId { get; set; }

        /// <summary>
        /// Also the fallback for IExtendedPatient.LastUpdateOfTests when the patient has no tests.
        /// </summary>
        DateTime UpdateDate { get; set; }

        string XmlInfo { get; set; }

        /// <summary>
        /// Zip/Postal code.
        /// </summary>
        string ZipCode { get; set; }
    }
}
