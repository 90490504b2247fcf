/*
 * Covers the audiometry model from several directions. It builds an AudiometryTest and round-trips
 * it through AudiogramParser's XML and through JSON. It decodes a download held in ALInterface's
 * static buffers, loads a Bekesy result file and checks CA850 records, including their checksum.
 * It reads the predicted-level table and runs the categorisers on tests stored as serialised
 * audiograms. The categorisers reach the previous test and the baselines through
 * ServiceLocator.Instance.PatientService, which the tests replace with FakePatientService, so the
 * class joins the "Service locator" collection. Part008AudibaseImportTests imports a generated
 * export into the shared local database and reads the results back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bralera.Hardware.Audiometer;
using InMemoryCommonDatabase;
using Newtonsoft.Json.Linq;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Categorisation;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.Audiometry.Interfacing;
using ObdeVex.Model.DataAcessObjects;
using ObdeVex.Model.Filter;
using Xunit;
using ITest = SELDAVEX.Common.DatabaseInterface.ITest;

namespace ObdeVex.Tests
{
    [Collection("Service locator")]
    public class Part008AudiometryTests
    {
        private static readonly uint[] MemoryFrequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>Each reading set as "ear conduction: frequency/dB(m) ..." (speech: level/score).</summary>
        private static string[] Sets(AudiometryTest test)
        {
            // Turns each reading set into one string, so that whole audiograms can be compared
            // with a single Equal. A tone reading becomes " frequency/dB", with "m" added when
            // masked, and any other reading is cast to SpeechReading. A set with no readings ends
            // at its colon, as in "Right Bone:". A tone reading with no level, such as a
            // no-response, ends at the slash, as in "4000/".
            return test.ReadingSets.Select(s => s.Ear + " " + s.ConductionType + ":" + string.Concat(s.Readings.Select(r =>
                r is ToneReading t ? $" {t.Frequency}/{t.Db}{(t.Masked ? "m" : "")}" : $" {((SpeechReading)r).Intensity}/{((SpeechReading)r).ScorePercent}"))).ToArray();
        }

        [Fact]
        public void ABuiltTestIsStoredAndLoadedAsXmlAndWrittenAsJson()
        {
            // Builds a left air set with a masked 20 dB reading at 1000 Hz and a no-response at
            // 4000 Hz with no level, plus one right speech reading at level 50 scoring 90. Custom
            // data supplies two phone types and a serial number for the device settings.
            AudiometryTest test = new AudiometryTestBuilder()
                .WithDateOfTest(new DateTime(2021, 3, 4, 10, 30, 0))
                .WithExaminer("Ann")
                .WithTestSourceType(TestSourceType.Manual_Entry)
                .WithAudiogramTestType(AudiogramTestType.Manual)
                .HavingDeviceSettingsFromCustomData(c => c.WithPhoneTypes(new[] { "TDH39", "DD45" }).WithSerialNumber(42))
                .HavingToneReadingSet(Ear.Left, ConductionType.Air, s => s
                    .HavingReading(ToneSpeechReadingType.AC, 1000, r => r.WithDecibels(20).WithMasking(true))
                    .HavingReading(ToneSpeechReadingType.ACNoResponse, 4000, null))
                .HavingSpeechReadingSet(Ear.Right, ConductionType.Phones, s => s.HavingReading(ToneSpeechReadingType.AC, 50, 90))
                .Build();

            AudiogramParser parser = new AudiogramParser();
            byte[] xml = parser.Serialize(test);
            Assert.True(parser.CanParse(xml));
            // A null record must simply not be recognised, rather than causing an exception.
            Assert.False(parser.CanParse(null));
            Assert.True(parser.TryParse(xml, out AudiometryTest loaded));
            // Comparing the flattened sets of the built test and the parsed test shows that the
            // XML keeps set order, ears, conduction types, masking and the missing level.
            Assert.Equal(Sets(test), Sets(loaded));
            Assert.Equal(new[] { "Left Air: 1000/20m 4000/", "Right Phones: 50/90" }, Sets(loaded));
            Assert.Equal("Ann", loaded.Examiner);
            Assert.Equal("DD45", loaded.DeviceSettings.PhonesType2);
            // Both values start at their defaults, so the asserts below show they were filled in
            // from the XML.
            DateTime date = default;
            TestSourceType source = default;
            Assert.True(parser.TryGetTestDate(xml, ref date) && parser.TryGetTestSourceType(xml, ref source));
            Assert.Equal(new DateTime(2021, 3, 4, 10, 30, 0), date);
            Assert.Equal(TestSourceType.Manual_Entry, source);
            Assert.Equal(TestType.Audiometry, parser.TestType);

            // The JSON leaves out Examiner entirely, names each set's Domain and writes enums as
            // names. A no-response reading has no Db property at all, because a JObject indexer
            // returns C# null only when the property is absent.
            JObject json = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(test));
            Assert.Null(json["Examiner"]);
            Assert.Equal(new[] { "Tone", "Speech" }, json["ReadingSets"].Select(s => (string)s["Domain"]));
            Assert.Equal("Left", (string)json["ReadingSets"][0]["Ear"]);
            JToken noResponse = json["ReadingSets"][0]["Readings"][1];
            Assert.Equal("ACNoResponse", (string)noResponse["ReadingType"]);
            Assert.Null(noResponse["Db"]);
        }

        [Fact]
        public async Task ADownloadFromA270DecodesItsMemoryAndSettings()
        {
            // The buffer is a 2-byte header, then three 22-byte blocks starting at 2, 24 and 46,
            // then 48 speech bytes starting at 68. Within a block each frequency takes two bytes,
            // left then right. Every byte not set below stays 60, and the expected sets show that
            // this yields no reading.
            byte[] memory = Enumerable.Repeat((byte)60, 2 + 22 * 3 + 48).ToArray();
            memory[2 + 4 * 2] = 10;                 // air, 1000 Hz left: 15 dB
            memory[2 + 4 * 2 + 1] = 0x40 | 8;       // air, 1000 Hz right: 10 dB masked
            memory[24 + 6 * 2] = 5;                 // bone, 2000 Hz left: 2 dB (the division truncates)
            memory[68] = 24; memory[69] = 90;       // speech, first entry left: 50 dB, 90 %
            memory[70] = 2; memory[71] = 80;        // speech, first entry right: -5 dB, dropped
            // These eight bytes must decode to the settings asserted below.
            ALInterface.DeviceSettings = new byte[] { 0, 0x30, 0x39, 0x02, 0x25, 6, 0x08, 0x85 };
            // ALInterface's buffers are static, so the finally block clears them for any later
            // test.
            ALInterface.Memory = memory;
            try
            {
                // The service returns a tuple of result, message and test, and a successful
                // download marks the test with TestSourceType.Download.
                var (result, message, test) = await new AudiometryTestFromDeviceService(new ImportFrom270()).TryGetDownloadResultsAsAudiometryTest();

                Assert.Equal(ImportResult.Ok, result);
                Assert.Equal(TestSourceType.Download, test.TestSourceType);
                Assert.Equal(new[]
                {
                    "Left Air: 1000/15", "Right Air: 1000/10m", "Left Bone: 2000/2", "Right Bone:",
                    "Left UThreshold:", "Right UThreshold:", "Left Phones: 50/90", "Right Phones:"
                }, Sets(test));
                DeviceSettings settings = test.DeviceSettings;
                Assert.Equal(new object[] { "IP30", "DD45", 12345, true, "SD270", new DateTime(2005, 2, 1) },
                    new object[] { settings.PhonesType1, settings.PhonesType2, settings.SerialNumber, settings.InsertSelected, settings.ProductName, settings.CalibrationDate });

                // Index 5 of the settings holds the product type. Replacing it with
                // PRODUCT_TYPE_OTOSURE must make the same memory fail with
                // IncompatibleDeviceError.
                ALInterface.DeviceSettings[5] = StaticData.PRODUCT_TYPE_OTOSURE;
                Assert.Equal(ImportResult.IncompatibleDeviceError, (await new AudiometryTestFromDeviceService(new ImportFrom270()).TryGetDownloadResultsAsAudiometryTest()).Item1);

                // With no memory to read, the service must report NoDeviceError with a message for
                // the user and return no test.
                ALInterface.Memory = null;
                (result, message, test) = await new AudiometryTestFromDeviceService(new ImportFrom270()).TryGetDownloadResultsAsAudiometryTest();
                Assert.Equal(ImportResult.NoDeviceError, result);
                Assert.Equal("No audiometer is connected.", message);
                Assert.Null(test);
            }
            finally
            {
                ALInterface.DeviceSettings = null;
                ALInterface.Memory = null;
            }
        }

        [Fact]
        public void ALoadItResultFileGivesABekesyTest()
        {
            // Builds a 269-byte result file. It holds a ushort serial number at offset 2, ASCII
            // text for the calibration date, phone type and product name at 5, 25 and 33, and six
            // blocks of eleven shorts starting at 65. Every short starts at -20, which the
            // expected sets show gives no reading.
            byte[] data = new byte[269];
            BitConverter.GetBytes((ushort)4321).CopyTo(data, 2);
            Encoding.ASCII.GetBytes("3/2/2021").CopyTo(data, 5);
            Encoding.ASCII.GetBytes("TDH39").CopyTo(data, 25);
            Encoding.ASCII.GetBytes("SD270").CopyTo(data, 33);
            for (int block = 0; block < 6; block++)
            {
                for (int f = 0; f < 11; f++)
                {
                    BitConverter.GetBytes((short)-20).CopyTo(data, 65 + block * 22 + f * 2);
                }
            }
            BitConverter.GetBytes((short)35).CopyTo(data, 65 + 4 * 2);          // left air, 1000 Hz
            BitConverter.GetBytes((short)-5).CopyTo(data, 87 + 10 * 2);          // right air, 8000 Hz
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, data);

                // The date text is read day first, and the sets come out right ear first in each
                // pair, even though the file stores left before right.
                Assert.True(AudiogramTestLoader.TryLoadFromFile(file, out AudiometryTest test));

                Assert.Equal(AudiogramTestType.Bekesy, test.TestType);
                Assert.Equal(TestSourceType.Bekesy, test.TestSourceType);
                Assert.Equal(new[] { "Right Air: 8000/-5", "Left Air: 1000/35", "Right Bone:", "Left Bone:", "Right UThreshold:", "Left UThreshold:" }, Sets(test));
                Assert.Equal(new object[] { 4321, "TDH39", "SD270", new DateTime(2021, 2, 3) },
                    new object[] { test.DeviceSettings.SerialNumber, test.DeviceSettings.PhonesType1, test.DeviceSettings.ProductName, test.DeviceSettings.CalibrationDate });

                // A 39-byte file must be rejected rather than partly read.
                File.WriteAllBytes(file, new byte[39]);
                Assert.False(AudiogramTestLoader.TryLoadFromFile(file, out test));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// A CA850 record: fields 23-30 and 31-38 are the left and right air levels at 500 to 8000 Hz,
        /// the last field the CRC-32 of the text before it (1887187945, worked out independently).
        /// </summary>
        private const string CA850Line = "\"IMPORT\",\"850\",\"12345\",3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,"
            + "10,15,20,25,30,35,40,45,5,10,,20,25,30,35,40,1887187945";

        [Fact]
        public void ACA850RecordIsCheckedAndGivesItsAudiogram()
        {
            // A trailing carriage return is accepted. The fields are indexed from zero, so
            // fields[2] is the third value.
            CA850Record record = new CA850Record(CA850Line + "\r");

            // The empty right-ear field at 1500 Hz produces no reading at all, which leaves the
            // right set with seven entries.
            Assert.Equal("12345", record.fields[2]);
            // The test holds the record's readings (it used to come back empty).
            Assert.Equal(new[]
            {
                "Left Air: 500/10 1000/15 1500/20 2000/25 3000/30 4000/35 6000/40 8000/45",
                "Right Air: 500/5 1000/10 2000/20 3000/25 4000/30 6000/35 8000/40"
            }, Sets(record.Test));

            // Changing a single level no longer matches the checksum in the last field, so the
            // constructor throws.
            Assert.Throws<CA850CRCException>(() => new CA850Record(CA850Line.Replace(",45,", ",46,")));
        }

        [Fact]
        public void PredictedLevelsFollowTheAgeBand()
        {
            // Age 42 falls in a band with levels at eight frequencies from 250 Hz, and its first
            // row gives the three percentiles checked. Age 19 gives an empty list.
            List<PredictiveLevel> levels = PredictiveLevels.GetLevels(42, Gender.Female);

            Assert.Equal(new uint[] { 250, 500, 1000, 2000, 3000, 4000, 6000, 8000 }, levels.Select(l => l.Frequency));
            Assert.Equal(new[] { 4.0, 9, 16 }, new[] { levels[0].LowPercentile, levels[0].MidPercentile, levels[0].HighPercentile });
            Assert.Empty(PredictiveLevels.GetLevels(19, Gender.Female));
        }

        /// <summary>A stored test in the host database: its audiogram (air conduction) and its session date.</summary>
        private static ITest StoredTest(int id, DateTime date, Func<uint, double> left, Func<uint, double> right)
        {
            // Each ear gets air readings at six frequencies from 500 Hz to 6 kHz, with levels from
            // the given function. The built test is serialised with AudiogramParser into Data, and
            // the session's CreateDate is set to the test date.
            AudiometryTestBuilder builder = new AudiometryTestBuilder().WithDateOfTest(date);
            builder.HavingToneReadingSet(Ear.Left, ConductionType.Air, s => { foreach (uint f in new uint[] { 500, 1000, 2000, 3000, 4000, 6000 }) s.HavingReading(ToneSpeechReadingType.AC, f, r => r.WithDecibels(left(f))); });
            builder.HavingToneReadingSet(Ear.Right, ConductionType.Air, s => { foreach (uint f in new uint[] { 500, 1000, 2000, 3000, 4000, 6000 }) s.HavingReading(ToneSpeechReadingType.AC, f, r => r.WithDecibels(right(f))); });
            return new InMemoryTest
            {
                Id = id,
                Data = new AudiogramParser().Serialize(builder.Build()),
                Session = new InMemorySession(new InMemoryPatient()) { CreateDate = date }
            };
        }

        /// <summary>
        /// A man of 50 whose left ear is worse at every frequency (500 Hz 10 dB rising by 10 dB a step
        /// to 6 kHz 60 dB) and whose right ear is at 10 dB; two years before, both ears were at 10 dB,
        /// which is also the baseline of both ears.
        /// </summary>
        private static readonly Patient Man = new Patient { Gender = Gender.Male, DOB = new DateTime(1970, 1, 1) };
        /// <summary>
        /// Id 2 is the only id for which FakePatientService returns a previous test, so this test
        /// is the one that has history.
        /// </summary>
        private static readonly ITest Current = StoredTest(2, new DateTime(2020, 6, 1), f => f == 500 ? 10 : f == 1000 ? 20 : f == 2000 ? 30 : f == 3000 ? 40 : f == 4000 ? 50 : 60, f => 10);
        private static readonly ITest Earlier = StoredTest(1, new DateTime(2018, 6, 1), f => 10, f => 10);

        [Fact]
        public void TheManagerCategorisesTheStoredAudiogramWithHseNihlAndSts()
        {
            FakePatientService service = new FakePatientService(Earlier);
            ServiceLocator.Instance.PatientService = service;

            // Worked numbers: 200 is 20+30+40+50+60 dB at 1, 2, 3, 4 and 6 kHz. 120 is the current
            // 40+50+60 = 150 minus the earlier 30. 100 is the left 20+30+40+50 = 140 minus the
            // right 40.
            CategorisationResult[] results = new CategorisationManager(new AudiogramParser()).CategoriseTestWithAllCategorisers(Man, Current);

            // HSE: left sum 1-6 kHz 200 is class 2 (warning 165 at 50), 3-6 kHz rose by 120 within
            // three years (4), and the ears differ by 100 over 1-4 kHz (U). NIHL: left mean 40.
            // STS: left shift of 30 (with or without the age correction of a man of 48 to 50).
            Assert.Equal(new[] { "2L 4L U", "NIHL: L", "STS: L", "STS: L", "STS+: L", "STS+: L" }, results.Select(r => r.Category));
            Assert.Equal(new[] { "1:2", "2:4", "3:1" }, results[0].Categorisations.Select(c => c.CategorisationType + ":" + c.CategorisationValue));
            Assert.Equal(new[] { 12, 8, 10, 9, 11 }, results.Skip(1).Select(r => r.Categorisations.Single().CategorisationType));
            // Baselines are requested twice, both times by the current test's id 2 and never by
            // the earlier test's id.
            Assert.Equal(new[] { 2, 2 }, service.BaselineIds);
        }

        [Fact]
        public void AnEarlierTestWithoutTheShiftGivesNoHseGrade4()
        {
            ServiceLocator.Instance.PatientService = new FakePatientService(Earlier);
            ITest unchanged = StoredTest(2, new DateTime(2020, 6, 1), f => 10, f => 10);

            // With both tests flat at 10 dB there is no rise, so type 2 has value 0 instead of 4,
            // and no third categorisation appears.
            CategorisationResult hse = new AudiogramCategoriser().categoriseTest(new RecordSelection(new ObdeVex.Model.Audiometry.Categorisation.Record(Man, unchanged)));

            Assert.Equal(new[] { "1:1", "2:0" }, hse.Categorisations.Select(c => c.CategorisationType + ":" + c.CategorisationValue));
        }

        [Fact]
        public void OshaArmyAndFrenchCategoriseTheStoredAudiogram()
        {
            ServiceLocator.Instance.PatientService = new FakePatientService(Earlier);
            RecordSelection records = new RecordSelection(new ObdeVex.Model.Audiometry.Categorisation.Record(Man, Current));
            // The invariant culture fixes the decimal point in "25.0" whatever the machine's
            // culture is, and the finally block restores the original culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // The result's group must be the shared OSHAGroup2 instance itself, which is why
                // Same is used rather than Equal.
                CategorisationResult osha = new OSHACategoriser(true, false, new AudiogramParser()).categoriseTest(records);
                Assert.Equal("NIHL: L STS+: L", osha.Category);
                Assert.Same(OSHACategoriser.OSHAGroup2, osha.CategorisationGroup);

                // Left: 500-2k sum 60 (band 1), 3-6 kHz sum 150 (band 2) gives H3; right H1.
                Assert.Equal("Left:H3 Right:H1", new ArmyCategoriser().categoriseTest(records).Category);
                // MP42 (better ear 10 dB) is below 35, so only PAM and IPA are shown.
                Assert.Equal("PAM=25.0; IPA=30.0", new FrenchCategoriser().categoriseTest(records).Category);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>The host's patient service: the previous test and the baselines of the test asked about.</summary>
        private class FakePatientService : IPatientDao
        {
            /// <summary>
            /// The one earlier test, handed back both as the previous test and as every baseline.
            /// </summary>
            private readonly ITest earlier;

            public FakePatientService(ITest earlier)
            {
                this.earlier = earlier;
            }

            public List<int> BaselineIds { get; } = new List<int>();

            /// <summary>
            /// Any id other than 2 has no previous test and gets null.
            /// </summary>
            public Task<ITest> GetPreviousTest(int id) => Task.FromResult(id == 2 ? earlier : null);

            public Task<ITest[]> GetBaselinesForTest(int id, bool employmentRelative)
            {
                // Records each id that baselines are requested for, so the manager test can check
                // them.
                BaselineIds.Add(id);
                return Task.FromResult(new[] { earlier, earlier });
            }

            /// <summary>
            /// Subscriptions are ignored, and every other member throws NotSupportedException, so a
            /// categoriser that calls anything else fails the test at once.
            /// </summary>
            public event EventHandler<IEnumerable<SessionRecord>> NewSessionRecords { add { } remove { } }
            public Task DeletePatients(ICollection<int> ids) => throw new NotSupportedException();
            public Task DeleteSession(Guid id) => throw new NotSupportedException();
            public Task DeleteTest(Guid id) => throw new NotSupportedException();
            public Task<Employment> GetEmploymentAtDate(int id, DateTime date) => throw new NotSupportedException();
            public Task<SELDAVEX.Common.DatabaseInterface.IPatient> GetPatient(int id) => throw new NotSupportedException();
            public Task<SELDAVEX.Common.DatabaseInterface.IPatient> GetPatientAndDetails(int id) => throw new NotSupportedException();
            public Task<ITest> GetTestAndTags(int testId) => throw new NotSupportedException();
            public Task<IList<object>> QueryForPatients(PatientFilter filter, string search) => throw new NotSupportedException();
            public Task RecategoriseAllTests(Guid patientId) => throw new NotSupportedException();
            public Task RecordPatientTest(ITest t, int id, DateTime now) => throw new NotSupportedException();
            public Task Save(Item item, List<Item> removedItems) => throw new NotSupportedException();
            public Task SetBaseline(Guid patientId, Guid testId, bool isChecked, Ear ear) => throw new NotSupportedException();
            public Task MoveTestBetweenSessions(Guid id1, Guid id2) => throw new NotSupportedException();
            public Task SavePatient(SELDAVEX.Common.DatabaseInterface.IPatient patient, List<Item> removedItems) => throw new NotSupportedException();
            public Task<ITest[]> GetBaselines(int patientId, Guid testId, bool employmentRelative) => throw new NotSupportedException();
        }
    }

    [Collection("Local database")]
    public class Part008AudibaseImportTests
    {
        /// <summary>
        /// The test joins the local database collection, so it runs one at a time with the other
        /// tests that use the shared file.
        /// </summary>
        [Fact]
        public void AnAudibaseExportIsImportedIntoTheLocalDatabase()
        {
            // The nine frequency headers appear twice, and the asserts show that the first block
            // is read as the left ear and the second as the right.
            string[] frequencies = { "250Hz", "500Hz", "1KHz", "1.5kHz", "2kHz", "3kHz", "4kHz", "6kHz", "8kHz" };
            var columns = new List<(string Header, string Value)>
            {
                ("Pat No", "AB-77"), ("Surname", "Ledger"), ("Forenames", "Anna Marie Louise"), ("Last Test", "2020-06-01"),
                ("Time of Test", "14:30"), ("Previous Test", ""), ("Date of Birth", "1980-05-06"), ("Categorisation", ""),
                ("Position/Rank", "Fitter"), ("Dept/Unit", "Stores"), ("Company", "Gearworks"), ("Location", "North Yard"),
                ("Sex", "Female"), ("Examiner", "Bob"), ("Recall Data", "-"), ("Status", "Done"), ("Date Joined", "2001-02-03"),
                ("Date Left", ""), ("Leaving Reason", ""), ("Length of Service", ""), ("Test Type", ""), ("Serial No.", ""),
                ("Calibrated", "2019-09-09"), ("F1", "night"), ("F2", "-"), ("F3", ""), ("Notes", ""), ("Address1", "1 High St"),
                ("Address2", ""), ("Address3", ""), ("Address4", "Leeds"), ("Address5", ""), ("Address6", "LS1"),
            };
            // Left levels rise by 5 dB a step, from 10 at 250 Hz to 10 + 5 × 8 = 50 at 8 kHz.
            columns.AddRange(frequencies.Select((f, i) => (f, (10 + 5 * i).ToString())));
            // Right levels are 20 everywhere except an empty 250 Hz entry, which must be stored as
            // a missing level (null) rather than 0.
            columns.AddRange(frequencies.Select((f, i) => (f, i == 0 ? "" : "20")));
            // Fifty question columns and fifty answer columns, all empty, complete the layout.
            columns.AddRange(Enumerable.Range(1, 50).Select(i => ("Q " + i, "")));
            columns.AddRange(Enumerable.Range(1, 50).Select(i => ("Ans " + i, "")));
            string file = Path.GetTempFileName();
            try
            {
                // The export's first line is its header.
                File.WriteAllLines(file, new[] { string.Join(",", columns.Select(c => c.Header)), string.Join(",", columns.Select(c => c.Value)) });
                DatabaseManager database = new DatabaseManager();

                // The whole file is imported within one transaction, and the Progress has no
                // handler attached.
                TransactionManager.InTransaction(() => new AudibaseImporter { Database = database }.ImportFromFile(file, new Progress<int>()));

                // Reading the data back in a second transaction shows that the import was
                // committed.
                TransactionManager.InTransaction(() =>
                {
                    Patient patient = database.FindPatientByPatientNo("AB-77");
                    // Forenames split at the first space into a first name and middle names. F1
                    // becomes Tag1, and the "-" in F2 becomes an empty Tag2.
                    Assert.Equal(new object[] { "Anna", "Marie Louise", "Ledger", Gender.Female, "night", "" },
                        new object[] { patient.FirstName, patient.MiddleName, patient.LastName, patient.Gender, patient.Tag1, patient.Tag2 });
                    // Address4 becomes the city of the residential address.
                    Assert.Equal("Leeds", patient.GetAddress(AddressType.Residential).City);
                    Employment employment = Assert.Single(patient.Employments);
                    // Location becomes the employment's organisation, Dept/Unit its department,
                    // and Date Joined its start date.
                    Assert.Equal(new object[] { "Fitter", "North Yard", "Stores", new DateTime(2001, 2, 3) },
                        new object[] { employment.Position, employment.Organisation.Name, employment.Department.Name, employment.StartDate });
                    Session session = Assert.Single(patient.Sessions);
                    // Last Test and Time of Test are combined into a single session date and time.
                    Assert.Equal(new DateTime(2020, 6, 1, 14, 30, 0), session.Date);

                    // The stored audiogram reads back through the program's parser.
                    Test test = Assert.IsType<Test>(Assert.Single(session.Records));
                    // The test data is stored in AudiogramParser's format, and it keeps the
                    // examiner and the calibration date.
                    Assert.True(new AudiogramParser().TryParse(test.Data, out AudiometryTest audiogram));
                    Assert.Equal("Bob", audiogram.Examiner);
                    Assert.Equal(new DateTime(2019, 9, 9), audiogram.DeviceSettings.CalibrationDate);
                    ReadingSet left = audiogram.ReadingSets.First();
                    // The first and last reading sets hold the left and right ears, each with nine
                    // readings.
                    ReadingSet right = audiogram.ReadingSets.Last();
                    Assert.Equal(new double?[] { 10, 15, 20, 25, 30, 35, 40, 45, 50 }, left.Readings.Cast<ToneReading>().Select(r => r.Db));
                    Assert.Equal(new double?[] { null, 20, 20, 20, 20, 20, 20, 20, 20 }, right.Readings.Cast<ToneReading>().Select(r => r.Db));
                });
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
