/*
 * Runs the TaldeTec data layer against a new SQLite file for each test and checks what the stored
 * rows look like afterwards. xUnit builds a new instance of the test class for every test and
 * disposes it afterwards, so each test gets its own ConnectionStringProvider over its own
 * TemporaryDatabaseFile and shares no rows with the others. Most tests write through creator,
 * updater or deleter classes and then read back through new reader instances, so a check passes
 * only if the data went to the file. The filter tests build Dynamic LINQ strings from the static
 * column table and run them either on in-memory queryables or on the reader. The mapping and
 * password tests never touch the file.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Dynamic.Core.Exceptions;
using AutoMapper;
using Bralera.DataProvider;
using Bralera.DataProvider.DataTransferObjects.Patients;
using Bralera.DataProvider.DataTransferObjects.Users;
using Bralera.DataProvider.TaldeTec;
using Bralera.DataProvider.TaldeTec.Company;
using Bralera.DataProvider.TaldeTec.CustomAttribute;
using Bralera.DataProvider.TaldeTec.CustomAttributeValue;
using Bralera.DataProvider.TaldeTec.Examiner;
using Bralera.DataProvider.TaldeTec.Factories;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Mapping;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Patient;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.TaldeTec.Session;
using Bralera.DataProvider.TaldeTec.Test;
using Bralera.DataProvider.TaldeTec.User;
using Bralera.DataProvider.TaldeTec.Validators;
using ObdeVex.Common.Tools;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The TaldeTec database in a temporary SQLite file (not created until first used).
    /// </summary>
    public class TemporaryDatabaseFile : IDatabaseFileLocationProvider, IDisposable
    {
        /// <summary>
        /// A new GUID in the name gives each instance its own path under the temp folder, so tests
        /// running side by side do not meet in one file. The file is only created once something
        /// opens a connection to it.
        /// </summary>
        public string DatabasePath { get; } = Path.Combine(Path.GetTempPath(), "taldetec-" + Guid.NewGuid() + ".s3db");

        /// <summary>
        /// Lets a test delete its database when it ends, including a test that never opened a
        /// connection.
        /// </summary>
        public void Dispose()
        {
            // File.Delete does not throw when the file is absent, so disposing works whether or
            // not a connection created the file.
            File.Delete(DatabasePath);
        }
    }

    /// <summary>
    /// 020's database jobs through Entity Framework and AutoMapper, which search the whole assembly of
    /// the TaldeTec model for types: this assembly holds 020 without WPF (see the project file), so
    /// they run under Mono.
    /// </summary>
    public class Part020TaldeTecTests : IDisposable
    {
        /// <summary>
        /// The first item is the label a condition is added under, the second the type its text is
        /// parsed as, and the third the property name that appears in the built expression. For
        /// example, "First name" becomes FirstName.ToLower().StartsWith(...). The table is only
        /// read, so it can be shared by all tests.
        /// </summary>
        private static readonly IList<(string property, Type type, string column)> columns = new List<(string, Type, string)>
        {
            ("First name", typeof(string), "FirstName"),
            ("Last name", typeof(string), "LastName"),
            ("Country", typeof(int), "CountryId"),
            ("Gender", typeof(Gender), "Gender"),
            ("Birth date", typeof(DateTime), "BirthDate"),
        };

        /// <summary>
        /// Each instance creates its own path, so every test starts with no file at that location.
        /// </summary>
        private readonly TemporaryDatabaseFile file = new TemporaryDatabaseFile();
        private readonly ConnectionStringProvider connection;

        /// <summary>
        /// Builds the provider over this test's file, so every reader, writer and database that a
        /// test creates points at the same file.
        /// </summary>
        public Part020TaldeTecTests()
        {
            connection = new ConnectionStringProvider(file);
        }

        public void Dispose()
        {
            file.Dispose();
        }

        /// <summary>
        /// Checks that opening a connection creates the file and that foreign keys are on for that
        /// connection, which the cascading-delete tests rely on.
        /// </summary>
        [Fact]
        public void ConnectionStringOpensTheFileWithForeignKeysOn()
        {
            using (var sqlite = new SQLiteConnection(connection.ConnectionString))
            {
                sqlite.Open();
                using (var command = new SQLiteCommand("PRAGMA foreign_keys", sqlite))
                {
                    // SQLite returns integers as Int64, so the expected value must be 1L; a boxed
                    // int 1 would not equal the boxed long.
                    Assert.Equal(1L, command.ExecuteScalar());
                }
            }

            Assert.True(File.Exists(file.DatabasePath));
        }

        /// <summary>
        /// Covers the first-open path and the reopen path: the second call must reuse the admin
        /// user and the default patient and not insert them again.
        /// </summary>
        [Fact]
        public void OpeningAMissingFileCreatesItWithTheAdminAndADefaultPatientOnce()
        {
            Assert.False(File.Exists(file.DatabasePath));
            AmpliDatabase database = AmpliDatabase.CreateEmptyDatabase(connection);

            Assert.True(File.Exists(file.DatabasePath));
            Assert.Equal(DatabaseType.Standalone, database.DatabaseType);
            Assert.True(database.IsSelectedUserAdmin());
            Assert.Equal("Admin", database.SelectedExaminer.Name);
            Assert.Equal("Bralera", database.SelectedPatient.LastName);

            AmpliDatabase reopened = AmpliDatabase.CreateEmptyDatabase(connection);
            Assert.Single(new UserReader(connection).Get());
            Assert.Single(new PatientReader(connection).Get());
            // The same Id after reopening shows that the second call selected the patient it found
            // and did not add a new one.
            Assert.Equal(((TaldeTecPatient)database.SelectedPatient).Id, ((TaldeTecPatient)reopened.SelectedPatient).Id);
            // Assert.Same requires the new session to hold the very examiner object that is
            // selected, not an equal copy.
            Assert.Same(reopened.SelectedExaminer, ((TaldeTecSession)reopened.SelectedSession).Examiner);
        }

        /// <summary>
        /// Expects the seeded path to create exactly 1000 users and to select the one with the
        /// smallest Id.
        /// </summary>
        [Fact]
        public void SeededDatabaseHasAThousandUsersAndSelectsTheFirst()
        {
            AmpliDatabase database = AmpliDatabase.CreateDatabaseWithSelectedPatient(connection);

            IUser[] users = new UserReader(connection).Get();
            Assert.Equal(1000, users.Length);
            // The lowest Id is computed from the rows that were read back, so the check holds
            // whatever Id values the file assigns.
            Assert.Equal(users.Min(x => ((TaldeTecUser)x).Id), ((TaldeTecUser)database.SelectedUser).Id);
            Assert.NotNull(database.SelectedExaminer.Name);
            Assert.Equal("Patient", database.SelectedPatient.FirstName);

            // Once a patient exists, the new session belongs to the examiner that is selected.
            AmpliDatabase reopened = AmpliDatabase.CreateDatabaseWithSelectedPatient(connection);
            // The second call finds the seeded patient, and its session must point at the selected
            // examiner object itself.
            Assert.Same(reopened.SelectedExaminer, ((TaldeTecSession)reopened.SelectedSession).Examiner);
        }

        /// <summary>
        /// A full round trip in which every step reads through a new reader, so each change must
        /// have reached the file.
        /// </summary>
        [Fact]
        public void CompaniesAreCreatedReadUpdatedAndDeleted()
        {
            new CompanyCreator(connection).Insert(new TaldeTecCompany { Name = "Acme" }, new TaldeTecCompany { Name = "Globex" });
            ICompany acme = Assert.Single(new CompanyReader(connection).Get(x => x.Name == "Acme"));
            acme.Name = "Acme Ltd";
            new CompanyUpdater(connection).Update(acme);
            // The names are sorted before the comparison, so the order in which the reader returns
            // rows does not matter.
            Assert.Equal(new[] { "Acme Ltd", "Globex" }, new CompanyReader(connection).Get().Select(x => x.Name).OrderBy(x => x));

            new CompanyDeleter(connection).Delete(acme);
            Assert.Equal("Globex", Assert.Single(new CompanyReader(connection).Get()).Name);
        }

        /// <summary>
        /// Deletes one company, then deletes both; the test expects the row that is already gone to
        /// cause no exception and the other row to be removed anyway.
        /// </summary>
        [Fact]
        public void DeletingACompanyAlreadyGoneStillDeletesTheOthers()
        {
            new CompanyCreator(connection).Insert(new TaldeTecCompany { Name = "Acme" }, new TaldeTecCompany { Name = "Globex" });
            ICompany[] companies = new CompanyReader(connection).Get();
            new CompanyDeleter(connection).Delete(companies[0]);

            new CompanyDeleter(connection).Delete(companies);
            Assert.Empty(new CompanyReader(connection).Get());
        }

        /// <summary>
        /// The attribute values are written through the updater only, so its first call must insert
        /// the row and its second call must change that row rather than add another.
        /// </summary>
        [Fact]
        public void CustomAttributesAndTheirValuesAreStoredPerPatient()
        {
            var patient = new TaldeTecPatient { FirstName = "Ada", LastName = "Lovelace" };
            new PatientCreator(connection).Insert(patient);
            var shoeSize = new TaldeTecPatientCustomAttribute { Name = "Shoe size", Visible = true };
            new CustomAttributeCreator(connection).Insert(shoeSize, new TaldeTecPatientCustomAttribute { Name = "Hidden", Visible = false });
            // Only one of the two attributes is Visible, so filtering on Visible picks the one
            // being renamed.
            ICustomAttribute visible = Assert.Single(new CustomAttributeReader(connection).Get(a => a.Visible));
            visible.Name = "Shoe size (EU)";
            new CustomAttributeUpdater(connection).Update(visible);

            ICustomAttributeValue value = new AmpliCustomAttributeValueFactory().Create(patient, visible, "38");
            new CustomAttributeValueUpdater(connection).Update(value);
            value.Value = "39";
            new CustomAttributeValueUpdater(connection).Update(value);

            // A single stored row holding "39" shows that the second Update replaced the first
            // value.
            ICustomAttributeValue stored = Assert.Single(new CustomAttributeValueReader(connection).Get(patient));
            Assert.Equal("39", stored.Value);
            // The factory kept the attribute's Id, and that Id is the one the creator set on the
            // object it inserted.
            Assert.Equal(shoeSize.Id, stored.AttributeId);
            Assert.Equal("Shoe size (EU)", Assert.Single(new CustomAttributeReader(connection).Get(a => a.Id == stored.AttributeId)).Name);

            // Deleting the renamed attribute leaves only the hidden one, so the deleter removed
            // one row and not the whole table.
            new CustomAttributeDeleter(connection).Delete(visible);
            Assert.Equal("Hidden", Assert.Single(new CustomAttributeReader(connection).Get()).Name);
        }

        [Fact]
        public void PatientsAreCreatedReadUpdatedAndDeleted()
        {
            var patient = new TaldeTecPatient { FirstName = "Grace", LastName = "Hopper", Gender = Gender.Female, BirthDate = new DateTime(1906, 12, 9) };
            new PatientCreator(connection).Insert(patient);
            // The creator is expected to fill CreateDate on the object it was given.
            Assert.NotEqual(default, patient.CreateDate);

            // The predicate reads this local variable, so the reader gets a closure and not a
            // constant in the expression.
            string lastName = "Hopper";
            IPatient found = Assert.Single(new PatientReader(connection).Get(x => x.LastName == lastName));
            found.City = "New York";
            new PatientUpdater(connection).Update(found);
            Assert.Equal("New York", Assert.Single(new PatientReader(connection).Get()).City);

            new PatientDeleter(connection).Delete(found);
            Assert.Empty(new PatientReader(connection).Get());
        }

        /// <summary>
        /// Tests paging, the row positions used as dictionary keys, and filtering with a string
        /// built by the expression builder factory.
        /// </summary>
        [Fact]
        public void PatientsArePagedAndFilteredByTheBuiltExpression()
        {
            new PatientCreator(connection).Insert(
                new TaldeTecPatient { FirstName = "Anna", LastName = "Berg", Gender = Gender.Female, CountryId = 46 },
                new TaldeTecPatient { FirstName = "Anders", LastName = "Ahl", Gender = Gender.Male, CountryId = 46 },
                new TaldeTecPatient { FirstName = "annika", LastName = "Cole", Gender = Gender.Female, CountryId = 1 },
                new TaldeTecPatient { FirstName = "Bo", LastName = "Dahl", Gender = Gender.Male, CountryId = 46 });
            var reader = new PatientReader(connection);

            // "An" matches Anna, Anders and annika, because the first-name condition lowercases
            // both sides; "+46" then keeps only the two with CountryId 46, so the count is 2.
            string filter = new PatientExpressionBuilderFactory().CreateNew()
                .SetTranslationWithCorrespondingTypes(columns)
                .AddCondition("First name", "An")
                .AddCondition("Country", "+46")
                .GetExpression();
            Assert.Equal(2, reader.GetCount(filter));
            // Keys are absolute row positions in the filtered, sorted result. Sorting by LastName
            // with false puts Berg at 0 and Ahl at 1, so a page starting at 1 holds only Ahl under
            // key 1.
            Dictionary<int, IPatient> page = reader.Get(1, 5, filter, ("LastName", false));
            Assert.Equal("Ahl", Assert.Single(page, x => x.Key == 1).Value.LastName);
            Assert.Equal(new[] { "Berg", "Ahl" }, reader.Get(0, 5, filter, ("LastName", false)).OrderBy(x => x.Key).Select(x => x.Value.LastName));

            // With no filter or sort, the rows come in insertion order (Berg, Ahl, Cole, Dahl), so
            // skipping 2 and taking 2 gives keys 2 and 3 for Cole and Dahl.
            Dictionary<int, IPatient> second = reader.Get(2, 2, string.Empty);
            Assert.Equal(new[] { 2, 3 }, second.Keys.OrderBy(x => x));
            Assert.Equal(new[] { "Cole", "Dahl" }, second.OrderBy(x => x.Key).Select(x => x.Value.LastName));
        }

        /// <summary>
        /// The empty database supplies the selected patient and examiner that the session factory
        /// needs.
        /// </summary>
        [Fact]
        public void SessionsAndTestsAreCreatedReadUpdatedAndDeleted()
        {
            AmpliDatabase database = AmpliDatabase.CreateEmptyDatabase(connection);
            ISession session = new AmpliSessionFactory(database).CreateNewSession();
            session.Name = "Screening";
            new SessionCreator(connection).Insert(database.SelectedPatient, session);

            ISession stored = Assert.Single(new SessionReader(connection).Get(database.SelectedPatient));
            // The predicate compares with the session object itself, and the reader is expected to
            // find that stored row.
            Assert.Equal("Screening", Assert.Single(new SessionReader(connection).Get(x => x == session)).Name);
            stored.Description = "Yearly";
            new SessionUpdater(connection).Update(stored);
            Assert.Equal("Yearly", Assert.Single(new SessionReader(connection).Get(database.SelectedPatient)).Description);

            ITest test = new AmpliTestFactory().CreateNewTest();
            test.Name = "AudTest";
            test.Data = new byte[] { 1, 2, 3 };
            new TestCreator(connection).Insert(stored, test);
            ITest storedTest = Assert.Single(new TestReader(connection).Get(stored));
            // The byte array survives the round trip unchanged; Assert.Equal compares arrays
            // element by element.
            Assert.Equal(new byte[] { 1, 2, 3 }, storedTest.Data);
            storedTest.StatusId = 2;
            // The updater takes the owning session as well as the test.
            new TestUpdater(connection).Update(stored, storedTest);
            Assert.Equal(2, Assert.Single(new TestReader(connection).Get(x => x.Name == "AudTest")).StatusId);

            new TestDeleter(connection).Delete(storedTest);
            Assert.Empty(new TestReader(connection).Get());
        }

        /// <summary>
        /// Checks that deleting a patient also removes its sessions, the tests of those sessions
        /// and its attribute values, while the examiner stays.
        /// </summary>
        [Fact]
        public void DeletingAPatientDeletesItsSessionsTestsAndValues()
        {
            AmpliDatabase database = AmpliDatabase.CreateEmptyDatabase(connection);
            ISession session = new AmpliSessionFactory(database).CreateNewSession();
            new SessionCreator(connection).Insert(database.SelectedPatient, session);
            new TestCreator(connection).Insert(session, new TaldeTecTest { Name = "AudTest" });
            var attribute = new TaldeTecPatientCustomAttribute { Name = "Shift", Visible = true };
            new CustomAttributeCreator(connection).Insert(attribute);
            // The updater serves here as the insert for a new value, as in the attribute test
            // above.
            new CustomAttributeValueUpdater(connection).Update(new AmpliCustomAttributeValueFactory().Create(database.SelectedPatient, attribute, "Night"));

            new PatientDeleter(connection).Delete(database.SelectedPatient);

            Assert.Empty(new SessionReader(connection).Get());
            Assert.Empty(new TestReader(connection).Get());
            Assert.Empty(new CustomAttributeValueReader(connection).Get(database.SelectedPatient));
            // The examiner left is the one the empty database made, which shows that the delete
            // cascade stops at the patient's own rows.
            Assert.Single(new ExaminerReader(connection).Get());
        }

        /// <summary>
        /// A user inserted together with an examiner in AmpliExaminers must be stored with that
        /// examiner.
        /// </summary>
        [Fact]
        public void UsersAndExaminersAreCreatedReadUpdatedAndDeleted()
        {
            var examiner = new TaldeTecExaminer { Name = "Dr Who", UserName = "who" };
            var user = new TaldeTecUser { Name = "Who", UserName = "who", AmpliExaminers = new[] { examiner } };
            new UserCreator(connection).Insert(user);

            IUser stored = new UserReader(connection).GetFirstOrDefault(x => x.UserName == "who");
            Assert.Equal("Dr Who", Assert.Single(stored.Examiners).Name);
            stored.IsAdmin = true;
            new UserUpdater(connection).Update(stored);
            // The file holds only this user, so GetFirstOrDefault without a predicate returns it.
            Assert.True(new UserReader(connection).GetFirstOrDefault().IsAdmin);

            // The new examiner is linked to the stored user only through UserId.
            new ExaminerCreator(connection).Insert(new TaldeTecExaminer { Name = "Nurse", UserId = ((TaldeTecUser)stored).Id });
            IExaminer nurse = Assert.Single(new ExaminerReader(connection).Get(x => x.Name == "Nurse"));
            nurse.Title = "RN";
            new ExaminerUpdater(connection).Update(nurse);
            Assert.Equal("RN", Assert.Single(new ExaminerReader(connection).Get(x => x.Name == "Nurse")).Title);
            new ExaminerDeleter(connection).Delete(nurse);
            // After the added examiner is deleted, the one inserted together with the user is
            // still there.
            Assert.Single(new ExaminerReader(connection).Get());

            new UserDeleter(connection).Delete(stored);
            Assert.Empty(new UserReader(connection).Get());
            // Deleting the user also removes the examiner that is still linked to it.
            Assert.Empty(new ExaminerReader(connection).Get());
        }

        /// <summary>
        /// Fifty patients are inserted at once; then the same batch with a null at index 10 must
        /// fail without adding any row.
        /// </summary>
        [Fact]
        public void BatchOfPatientsIsInsertedInOneTransaction()
        {
            Assert.Equal(0, new PatientReader(connection).GetCount(string.Empty));
            // Each patient gets its own UniqueId from Guid.NewGuid.
            var patients = Enumerable.Range(1, 50).Select(i => new TaldeTecPatient { FirstName = "P" + i, LastName = "Batch", UniqueId = Guid.NewGuid() }).ToArray();
            new SqlBasedPatientBatchCreator(connection).Insert(patients);
            Assert.Equal(50, new PatientReader(connection).GetCount(string.Empty));

            patients[10] = null;
            // The null element throws partway through the batch.
            Assert.Throws<NullReferenceException>(() => new SqlBasedPatientBatchCreator(connection).Insert(patients));
            // The count is still 50 after the failure, so the rows before index 10 were not kept
            // either; the batch goes in whole or not at all.
            Assert.Equal(50, new PatientReader(connection).GetCount(string.Empty));
        }

        /// <summary>
        /// Uses the mapping configuration alone, with no database, to check the shape of the
        /// selection rows in both directions.
        /// </summary>
        [Fact]
        public void PatientsAndUsersMapToTheirSelectionRows()
        {
            IMapper mapper = new Mapper(TaldeTecDataProviderMappingConfiguration.CreateConfiguration());
            var patient = new TaldeTecPatient { Id = 7, FirstName = "Ada", CustomAttributeValues = new List<TaldeTecPatientCustomAttributeValue> { new TaldeTecPatientCustomAttributeValue { Value = "38" } } };

            SelectingPatientDTO row = mapper.Map<SelectingPatientDTO>(patient);
            Assert.Equal(7, row.Id);
            // The row must keep a reference to the patient object itself, not a copy.
            Assert.Same(patient, row.DatabasePatient);
            Assert.Equal("38", Assert.Single(row.CustomAttributeValues).Value);
            Assert.Equal("Ada", mapper.Map<TaldeTecPatient>(row).FirstName);

            var examiner = new TaldeTecExaminer { Name = "Dr Who" };
            // The user row takes its Examiner from the AmpliExaminers list and its Password from
            // PasswordHash.
            SelectingUserDTO user = mapper.Map<SelectingUserDTO>(new TaldeTecUser { PasswordHash = "hash", AmpliExaminers = new[] { examiner } });
            Assert.Same(examiner, user.Examiner);
            Assert.Equal("hash", user.Password);
        }

        /// <summary>
        /// Lengths 8 and 16 pass and 17 fails, so both ends of the range count as valid.
        /// </summary>
        [Fact]
        public void PasswordPolicyCollectsEveryBrokenRule()
        {
            var validator = new TaldeTecUserPasswordValidator();
            Assert.True(validator.ValidatePassword("Abcdefg1", "Abcdefg1").IsValid);
            Assert.True(validator.ValidatePassword("Abcdefgh12345678", "Abcdefgh12345678").IsValid);

            // The input "ab-c" breaks three rules: it has a non-alphanumeric character, it differs
            // from its confirmation and it is only 4 characters long. All three messages are
            // expected.
            Bralera.DataProvider.Validators.ValidationResult result = validator.ValidatePassword("ab-c", "ab-d");
            Assert.False(result.IsValid);
            // Errors is a single string with one message per line, in this fixed order.
            Assert.Equal(string.Join(Environment.NewLine,
                "Password must contain only Latin letters and digits.",
                "Password and password confirmation do not match.",
                "Password length must be between 8 and 16 characters."), result.Errors);
            Assert.False(validator.ValidatePassword("Abcdefgh123456789", "Abcdefgh123456789").IsValid);
        }

        /// <summary>
        /// Runs each built expression on an in-memory queryable through Dynamic LINQ's string
        /// Where, so these checks need no file.
        /// </summary>
        [Fact]
        public void FilterStringsSelectTheMatchingPatients()
        {
            var patients = new[]
            {
                new TaldeTecPatient { FirstName = "Anna", Gender = Gender.Female, CountryId = 46, BirthDate = new DateTime(1980, 5, 1) },
                new TaldeTecPatient { FirstName = "Bo", Gender = Gender.Male, CountryId = 1, BirthDate = new DateTime(1990, 1, 1) },
                new TaldeTecPatient { FirstName = "Al \"Q\"", Gender = Gender.None, CountryId = 46, BirthDate = new DateTime(1980, 6, 1) },
            }.AsQueryable();

            // Each call uses a new builder, so conditions from earlier calls do not carry over.
            string Filter(string column, string value) => new PatientExpressionBuilder()
                .SetTranslationWithCorrespondingTypes(columns)
                .AddCondition(column, value)
                .GetExpression();

            // The typed quote is escaped inside the generated string literal, and the match
            // ignores case, so al "q matches Al "Q".
            Assert.Equal(new[] { "Al \"Q\"" }, patients.Where(Filter("First name", "al \"q")).Select(x => x.FirstName));
            // "male" selects Male only: neither Female nor None matches.
            Assert.Equal(new[] { "Bo" }, patients.Where(Filter("Gender", "male")).Select(x => x.FirstName));
            // Both ends of the range count, so a birth date equal to the end date is included.
            Assert.Equal(new[] { "Anna", "Al \"Q\"" }, patients.Where(Filter("Birth date", new DateRange(new DateTime(1980, 1, 1), new DateTime(1980, 6, 1)).ToString())).Select(x => x.FirstName));
            Assert.Equal(new[] { "Anna", "Al \"Q\"" }, patients.Where(Filter("Country", "+46")).Select(x => x.FirstName));
            // A value that does not parse as the column's type adds no condition, leaving an empty
            // expression.
            Assert.Equal(string.Empty, Filter("Country", "none"));
            // A label missing from the column table also adds no condition.
            Assert.Equal(string.Empty, Filter("Unknown column", "x"));
            // Without a column table, AddCondition throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new PatientExpressionBuilder().AddCondition("First name", "a"));
        }

        /// <summary>
        /// Gender values are separated by new lines; "Unknown" is not a Gender name and is dropped,
        /// leaving Female.
        /// </summary>
        [Fact]
        public void GenderFilterSkipsNamesThatAreNoGender()
        {
            var patients = new[]
            {
                new TaldeTecPatient { FirstName = "Anna", Gender = Gender.Female },
                new TaldeTecPatient { FirstName = "Bo", Gender = Gender.Male },
            }.AsQueryable();

            string filter = new PatientExpressionBuilder()
                .SetTranslationWithCorrespondingTypes(columns)
                .AddCondition("Gender", "Female" + Environment.NewLine + "Unknown")
                .GetExpression();
            Assert.Equal(new[] { "Anna" }, patients.Where(filter).Select(x => x.FirstName));
        }

        /// <summary>
        /// A second condition on the same column replaces the first one in its place, so FirstName
        /// stays ahead of LastName.
        /// </summary>
        [Fact]
        public void RepeatedColumnReplacesItsConditionAndEmptyValueRemovesIt()
        {
            PatientExpressionBuilder builder = new PatientExpressionBuilder()
                .SetTranslationWithCorrespondingTypes(columns)
                .AddCondition("First name", "a")
                .AddCondition("Last name", "b")
                .AddCondition("First name", "c");
            Assert.Equal("FirstName.ToLower().StartsWith(\"c\") && LastName.ToLower().StartsWith(\"b\")", builder.GetExpression());
            // An empty value removes that column's condition, and the && joining the two goes with
            // it.
            Assert.Equal("LastName.ToLower().StartsWith(\"b\")", builder.AddCondition("First name", string.Empty).GetExpression());
        }

        /// <summary>
        /// Dynamic LINQ rejects a filter that is cut off or names an unknown property, and that
        /// ParseException reaches the caller from both the count and the paged read.
        /// </summary>
        [Fact]
        public void BadFilterIsRefused()
        {
            var reader = new PatientReader(connection);
            Assert.Throws<ParseException>(() => reader.GetCount("FirstName.StartsWith("));
            Assert.Throws<ParseException>(() => reader.Get(0, 10, "NoSuchColumn = 1"));
        }

        /// <summary>
        /// The test creates neither a session row nor an examiner row itself; inserting the test
        /// must also store its new session under the selected patient.
        /// </summary>
        [Fact]
        public void TestOfANewSessionIsSavedWithItsSessionForTheSelectedPatient()
        {
            // Opened as the program opens its own database, on a new file.
            IDatabase database = new ObdeVex.Common.DatabaseProviders.TaldeTecDatabaseFactory(null, connection).GetDatabase();
            ISession session = new AmpliSessionFactory(database).CreateNewSession();
            session.Name = "Manual";

            new TestCreator(connection).Insert(session, new TaldeTecTest { Name = "AudTest" });

            ISession stored = Assert.Single(new SessionReader(connection).Get(database.SelectedPatient));
            Assert.Equal("Manual", stored.Name);
            Assert.Equal("AudTest", Assert.Single(new TestReader(connection).Get(stored)).Name);
            // The stored session is linked to the admin examiner, and no second examiner row is
            // created.
            Assert.Equal("Admin", Assert.Single(new ExaminerReader(connection).Get(stored)).Name);
            Assert.Single(new ExaminerReader(connection).Get());
        }

        /// <summary>
        /// Attribute values can go in with the patient through PatientCreator or afterwards through
        /// CustomAttributeValueCreator.
        /// </summary>
        [Fact]
        public void CustomAttributeValuesAreCreatedForAPatient()
        {
            var attribute = new TaldeTecPatientCustomAttribute { Name = "Shift", Visible = true };
            new CustomAttributeCreator(connection).Insert(attribute);
            var patient = new TaldeTecPatient
            {
                LastName = "Shiftworker",
                CustomAttributeValues = new List<TaldeTecPatientCustomAttributeValue> { new TaldeTecPatientCustomAttributeValue { AttributeId = attribute.Id, Value = "Night" } },
            };
            new PatientCreator(connection).Insert(patient);
            // The value listed on the patient object was stored when the patient was inserted.
            Assert.Equal("Night", Assert.Single(new CustomAttributeValueReader(connection).Get(patient)).Value);

            var other = new TaldeTecPatient { LastName = "Other" };
            new PatientCreator(connection).Insert(other);
            new CustomAttributeValueCreator(connection).Insert(new AmpliCustomAttributeValueFactory().Create(other, attribute, "Day"));
            Assert.Equal("Day", Assert.Single(new CustomAttributeValueReader(connection).Get(other)).Value);

            // Only one attribute is inserted in this test, so Id 99 refers to none; the patient
            // creator is expected to throw InvalidOperationException for it.
            var unknown = new TaldeTecPatient { LastName = "Unknown", CustomAttributeValues = new List<TaldeTecPatientCustomAttributeValue> { new TaldeTecPatientCustomAttributeValue { AttributeId = 99, Value = "x" } } };
            Assert.Throws<InvalidOperationException>(() => new PatientCreator(connection).Insert(unknown));
        }

        /// <summary>
        /// A session object that carries only the Id of a stored session is enough for the examiner
        /// reader to find that session's examiner.
        /// </summary>
        [Fact]
        public void ExaminerOfASessionKnownOnlyByIdIsFound()
        {
            AmpliDatabase database = AmpliDatabase.CreateEmptyDatabase(connection);
            ISession session = new AmpliSessionFactory(database).CreateNewSession();
            new SessionCreator(connection).Insert(database.SelectedPatient, session);

            var byId = new TaldeTecSession { Id = ((TaldeTecSession)session).Id };
            Assert.Equal("Admin", Assert.Single(new ExaminerReader(connection).Get(byId)).Name);
        }

        /// <summary>
        /// The predicate compares with a selection row that holds only an Id; the reader is
        /// expected to match on that Id and return only the first of the two patients.
        /// </summary>
        [Fact]
        public void PatientOfASelectionRowIsReadById()
        {
            var patient = new TaldeTecPatient { FirstName = "Ada", LastName = "Lovelace" };
            new PatientCreator(connection).Insert(patient, new TaldeTecPatient { LastName = "Other" });
            SelectingPatientDTO SelectedPatient = new SelectingPatientDTO { Id = patient.Id };

            Assert.Equal("Lovelace", Assert.Single(new PatientReader(connection).Get(x => x == SelectedPatient)).LastName);
        }

        /// <summary>
        /// The ORM-based batch creator is given the same provider, so its rows must go to this
        /// test's file, where the reader counts them.
        /// </summary>
        [Fact]
        public void OrmBatchGoesToTheConfiguredFile()
        {
            new ORMBasedPatientBatchCreator(connection).Insert(new TaldeTecPatient { LastName = "Orm" }, new TaldeTecPatient { LastName = "Batch" });
            Assert.Equal(2, new PatientReader(connection).GetCount(string.Empty));
        }
    }
}
