/*
 * Converts a CommonDB patient into this library's Patient by reading each property by name through
 * reflection. GetOrDefault finds the property on the record's runtime type and casts its value. A
 * getter that fails with NullReferenceException yields the type's default instead, so a record
 * with missing underlying data still converts. Gender goes through CommonDbGenderResolver to map
 * between the two enums. The names come from Patient via nameof, so the CommonDB record must
 * expose public properties with the same names.
 */
using SELDAVEX.Common.DatabaseInterface;
using System;
using System.Reflection;
using Bralera.DataProvider.CommonDB.Resolvers;

namespace Bralera.DataProvider.CommonDB
{
    public class PatientBuilder
    {
        /// <summary>
        /// If the runtime type has no such property, GetProperty returns null and GetValue throws
        /// NullReferenceException directly, outside the catch. The value must also cast exactly to
        /// T: for example, a boxed int read as GetOrDefault&lt;long&gt; throws
        /// InvalidCastException.
        /// </summary>
        private static T GetOrDefault<T>(SELDAVEX.Common.DatabaseInterface.IPatient patient, string property)
        {
            try
            {
                // Reflection wraps any exception thrown inside the getter in a
                // TargetInvocationException, which is why the catch targets that type.
                return (T)patient.GetType().GetProperty(property).GetValue(patient);
            }
            catch(TargetInvocationException ttie)
            {
                // Only an inner exception of exactly type NullReferenceException matches;
                // subclasses and all other exceptions are rethrown. For example, a getter that
                // dereferences a missing inner record gives null for string, 0 for int and
                // DateTime.MinValue for DateTime.
                if(ttie.InnerException.GetType() == typeof(NullReferenceException))
                {
                    return default;
                }
                else
                {
                    // throw ttie rethrows the wrapper rather than the inner exception and resets
                    // its stack trace.
                    throw ttie;
                }
            }
        }

        public static Bralera.DataProvider.IPatient FromCommonDbPatient(SELDAVEX.Common.DatabaseInterface.IPatient patient)
        {

            // A null patient makes the first GetType call throw NullReferenceException, which
            // GetOrDefault does not catch.
            return new Patient()
            {
                Address = GetOrDefault<string>(patient, nameof(Patient.Address)),
                Address2 = GetOrDefault<string>(patient, nameof(Patient.Address2)),
                Address3 = GetOrDefault<string>(patient, nameof(Patient.Address3)),
                BillingNumber = GetOrDefault<string>(patient, nameof(Patient.BillingNumber)),
                BirthDate = GetOrDefault<DateTime>(patient, nameof(Patient.BirthDate)),
                City = GetOrDefault<string>(patient, nameof(Patient.City)),
                Country = GetOrDefault<string>(patient, nameof(Patient.Country)),
                CountryId = GetOrDefault<int>(patient, nameof(Patient.CountryId)),
                County = GetOrDefault<string>(patient, nameof(Patient.County)),
                CreateDate = GetOrDefault<DateTime>(patient, nameof(Patient.CreateDate)),
                Email = GetOrDefault<string>(patient, nameof(Patient.Email)),
                ExpectedBirthDate = GetOrDefault<DateTime>(patient, nameof(Patient.ExpectedBirthDate)),
                Fax = GetOrDefault<string>(patient, nameof(Patient.Fax)),
                FirstName = GetOrDefault<string>(patient, nameof(Patient.FirstName)),
                Gender = CommonDbGenderResolver.Resolve(GetOrDefault<SELDAVEX.Common.DatabaseInterface.Gender>(patient, nameof(Patient.Gender))),
                Id = GetOrDefault<int>(patient, nameof(Patient.Id)),
                ImportSource = GetOrDefault<string>(patient, nameof(Patient.ImportSource)),
                Initials = GetOrDefault<string>(patient, nameof(Patient.Initials)),
                InsuranceNumber = GetOrDefault<string>(patient, nameof(Patient.InsuranceNumber)),
                Insurer = GetOrDefault<string>(patient, nameof(Patient.Insurer)),
                IsImported = GetOrDefault<bool>(patient, nameof(Patient.IsImported)),
                LastName = GetOrDefault<string>(patient, nameof(Patient.LastName)),
                Middlename = GetOrDefault<string>(patient, nameof(Patient.Middlename)),
                Mobile = GetOrDefault<string>(patient, nameof(Patient.Mobile)),
                MothersName = GetOrDefault<string>(patient, nameof(Patient.MothersName)),
                Municipal = GetOrDefault<string>(patient, nameof(Patient.Municipal)),
                Occupation = GetOrDefault<string>(patient, nameof(Patient.Occupation)),
                PatientNo = GetOrDefault<string>(patient, nameof(Patient.PatientNo)),
                Phone = GetOrDefault<string>(patient, nameof(Patient.Phone)),
                Physician = GetOrDefault<string>(patient, nameof(Patient.Physician)),
                ReferredBy = GetOrDefault<string>(patient, nameof(Patient.ReferredBy)),
                Remarks = GetOrDefault<string>(patient, nameof(Patient.Remarks)),
                Salutation = GetOrDefault<string>(patient, nameof(Patient.Salutation)),
                SocialSecurityNumber = GetOrDefault<string>(patient, nameof(Patient.SocialSecurityNumber)),
                State = GetOrDefault<string>(patient, nameof(Patient.State)),
                Title = GetOrDefault<string>(patient, nameof(Patient.Title)),
                UniqueId = GetOrDefault<Guid>(patient, nameof(Patient.UniqueId)),
                UpdateDate = GetOrDefault<DateTime>(patient, nameof(Patient.UpdateDate)),
                XmlInfo = GetOrDefault<string>(patient, nameof(Patient.XmlInfo)),
                ZipCode = GetOrDefault<string>(patient, nameof(Patient.ZipCode)),
            };
        }
    }
}
