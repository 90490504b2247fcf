/*
 * Checks the data-provider helpers in isolation: salted password hashing, validation results,
 * module-to-Guid and gender mapping, patient row equality and request filters. No test touches a
 * server or a database; each builds its objects directly and asserts on their outputs.
 */
using System;
using System.Linq;
using Bralera.DataProvider;
using Bralera.DataProvider.Api.Requests.Helpers;
using Bralera.DataProvider.Cryptography;
using Bralera.DataProvider.DataTransferObjects.Patients;
using Bralera.DataProvider.Extensions;
using Bralera.DataProvider.Resolvers;
using Bralera.DataProvider.Validators;
using Xunit;
using DomainGender = ObdeVex.Domain.Gender;
using Gender = Bralera.DataProvider.Gender;

namespace ObdeVex.Tests
{
    public class Part029DataProviderTests
    {
        [Fact]
        public void APasswordMatchesItsOwnHashOnly()
        {
            PasswordEncoder encoder = new PasswordEncoder(new SaltGenerator());
            // EncodePassword returns both the hash and the generated salt, and checking a password
            // needs both.
            PasswordHashWithSalt stored = encoder.EncodePassword("secret42");

            Assert.Equal(88, stored.HashedPassword.Length);
            Assert.True(encoder.ArePasswordsEqual("secret42", stored.HashedPassword, stored.Salt));
            // A single changed character must not match.
            Assert.False(encoder.ArePasswordsEqual("secret43", stored.HashedPassword, stored.Salt));
            // An empty password, not only a null one, raises ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => encoder.EncodePassword(""));
            // The salt argument is parsed as Base64, so text outside that alphabet raises
            // FormatException.
            Assert.Throws<FormatException>(() => encoder.EncodePassword("secret42", "not base64!"));
        }

        [Fact]
        public void AValidationResultTurnsInvalidWithItsFirstError()
        {
            ValidationResult result = ValidationResult.CreateValidResult();
            Assert.True(result.IsValid);

            // The first AppendError flips IsValid. Errors accumulate in order, joined by
            // Environment.NewLine.
            result.AppendError("too short");
            result.AppendError("no digit");
            Assert.False(result.IsValid);
            Assert.Equal("too short" + Environment.NewLine + "no digit", result.Errors);
            // The parameterless constructor gives an invalid result, unlike CreateValidResult.
            Assert.False(new ValidationResult().IsValid);
        }

        [Fact]
        public void ModulesMapToTheirGuids()
        {
            Assert.Equal(new Guid("FAB204EE-4F52-4D9C-BEFF-C452E8A3F392"), ModuleId.AUD.ToGuid());
            Assert.Equal(new Guid("4ED24978-5638-4A38-B3E9-74A1301AA9B2"), ModuleId.ABR.ToGuid());
            // ALL maps to Guid.Empty, and a numeric value outside the enum raises
            // ArgumentOutOfRangeException.
            Assert.Equal(Guid.Empty, ModuleId.ALL.ToGuid());
            Assert.Throws<ArgumentOutOfRangeException>(() => ((ModuleId)123).ToGuid());
        }

        [Fact]
        public void GendersMapBothWays()
        {
            Assert.Equal(DomainGender.Female, GenderResolver.Resolve(Gender.Female));
            // None and NotSpecified map onto each other in both directions.
            Assert.Equal(DomainGender.NotSpecified, GenderResolver.Resolve(Gender.None));
            Assert.Equal(Gender.Male, GenderResolver.Resolve(DomainGender.Male));
            Assert.Equal(Gender.None, GenderResolver.Resolve(DomainGender.NotSpecified));
        }

        [Fact]
        public void PatientRowsAreTheSameRowByGuid()
        {
            Guid guid = Guid.NewGuid();
            SelectingPatientDTO row = new SelectingPatientDTO { Guid = guid, FirstName = "Ann" };
            SelectingPatientDTO same = new SelectingPatientDTO { Guid = guid, FirstName = "Anne" };

            // Equality and the hash code depend on Guid alone, so the differing first names are
            // ignored. Comparing with null gives false without throwing.
            Assert.True(row == same);
            Assert.Equal(row.GetHashCode(), same.GetHashCode());
            Assert.False(row == null);
            // A row left with default values counts as the default patient.
            Assert.False(SelectingPatientDTO.IsNotDefaultPatient(new SelectingPatientDTO()));
        }

        [Fact]
        public void FiltersKeepTheRequestedValues()
        {
            CustomAttributeFilter filter = new CustomAttributeFilter();
            // Several values for one attribute are separated by Environment.NewLine.
            filter.SetRequestedValues("Site", "North" + Environment.NewLine + "South");
            filter.SetRequestedValues("Shift", "Night");
            // Setting an existing name replaces its values in place, so Site keeps the first
            // position.
            filter.SetRequestedValues("Site", "East");
            Assert.Equal(new[] { "Site", "Shift" }, filter.CustomAttributeFilterRequestedValues.Select(x => x.CustomAttributeName));
            Assert.Equal(new[] { "East" }, filter.CustomAttributeFilterRequestedValues[0].RequestedFilterValues);

            // An empty value string removes the attribute entirely.
            filter.SetRequestedValues("Site", "");
            Assert.Equal("Shift", Assert.Single(filter.CustomAttributeFilterRequestedValues).CustomAttributeName);

            HseFilter hse = new HseFilter();
            // HseFilter splits on the given character and keeps empty entries. A null string
            // clears the filter, so NoRequestedValue becomes true.
            hse.SetRequestedValues("1,,3", ',');
            Assert.Equal(new[] { "1", "", "3" }, hse.RequestedValues);
            hse.SetRequestedValues(null, ',');
            Assert.True(hse.NoRequestedValue);
        }
    }
}
