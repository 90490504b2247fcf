/*
 * Saves sessions through NOAHClient into an InMemoryNoah and reads them back, checking the actions
 * written, their HIMSA XML public data and how sessions are rebuilt from them. Each test builds
 * its own InMemoryNoah with one module connected and a user logged in, saves through one client,
 * then opens a fresh client on the same InMemoryNoah so the sessions come from the stored actions.
 * The constructor registers the session factories with the shared DependencySingleton before every
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Bralera.Common.Logging;
using HIMSA.AudioSession.Format502;
using InMemoryCommonDatabase;
using NoahDatabaseNextIa.HimsaDataFormats.Admittance.Format501;
using NoahDatabaseZalnoria;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Tympanometer;
using ObdeVex.Modules.Tympanometer.Model;
using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Database.NoahDatabaseNext;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// Parts 044 and 045: audiometry and tympanometry sessions kept in Noah (the in-memory Noah
    /// stand-in), through the Noah client as the common database's patient.
    /// </summary>
    public class Part044NoahDatabaseTests
    {
        /// <summary>
        /// Module ids handed to InMemoryNoah; the theory also uses them as inline attribute data,
        /// which requires constants.
        /// </summary>
        private const int AudiometryModule = 8781825;
        private const int TympanometryModule = 8781826;

        private class RecordingLogger : ILogger
        {
            public List<string> Messages { get; } = new List<string>();
            public string GetFirstLogFilePath() => null;
            public string[] GetLogFilePaths() => new string[0];
            /// <summary>
            /// Both logging calls end in the same list, so a test can search every message for a
            /// warning.
            /// </summary>
            public void Log(LogType type, string message) => Messages.Add(message);
            public void Logformat(LogType type, string message, params object[] args) => Messages.Add(string.Format(message, args));
        }

        /// <summary>
        /// Each test gets an empty list, since xUnit makes a new class instance per test.
        /// </summary>
        private readonly RecordingLogger logger = new RecordingLogger();

        public Part044NoahDatabaseTests()
        {
            // Runs before each test and wires the session factories into the process-wide
            // DependencySingleton; the registration repeats on that same shared instance every
            // time.
            new ObdevexConfiguration(logger).RegisterSessionsFactories(DependencySingleton.Instance);
        }

        /// <summary>Noah with the given module connected, user "Jane Doe" (JD) logged in and a new client selected.</summary>
        private static InMemoryNoah Noah(int moduleId)
        {
            InMemoryNoah noah = new InMemoryNoah(moduleId);
            noah.CurrentUser = new InMemoryNoahUser { Name = "Jane Doe", Initials = "JD" };
            noah.SelectNewClient();
            return noah;
        }

        private static AudiometryTest Audiogram(double leftDb)
        {
            // Left ear air conduction: leftDb at 1000 Hz and a no-response at 90 dB, 2000 Hz;
            // right ear: one bone-conduction threshold of 15 dB at 1000 Hz, stored later as
            // AirConductorLeft then BoneConductorRight.
            return new AudiometryTest(new DateTime(2021, 7, 2), null, "JD", default(TestSourceType), AudiogramTestType.Computer, new[]
            {
                new ReadingSet(Ear.Left, ConductionType.Air, AidedType.Unaided, new Reading[]
                {
                    new ToneReading(ToneSpeechReadingType.AC, leftDb, 1000, false),
                    new ToneReading(ToneSpeechReadingType.ACNoResponse, 90, 2000, false),
                }),
                new ReadingSet(Ear.Right, ConductionType.Bone, AidedType.Unaided, new Reading[] { new ToneReading(ToneSpeechReadingType.BC, 15, 1000, false) }),
            }, null);
        }

        /// <summary>
        /// A version-6 tympanometer record (part 013's test record) with a test of each ear with the
        /// given peak pressure, probe tone 226 Hz and ear canal volume 900.
        /// </summary>
        private static TympFile TympRecord(short leftPressure, short rightPressure, bool withRight = true)
        {
            // withRight false marks the right ear's test in the record as not valid.
            return TympFile.BuildFromBytes("record", Part013TympanometerTests.Record(6, true, leftPressure: leftPressure, rightPressure: rightPressure, rightValid: withRight));
        }

        /// <summary>A new session of the client's module holding one test with the given data, saved.</summary>
        private static ISession SaveSession(NOAHClient client, string name, byte[] data)
        {
            // The session comes from the client and the test from the session, so Save writes them
            // under the client's module unless ModuleId is changed first.
            ISession session = client.GetInstance<ISession>();
            session.Name = name;
            ITest test = session.GetInstance<ITest>();
            test.Name = "Test";
            test.Data = data;
            session.Save();
            return session;
        }

        private static T Read<T>(object xml)
        {
            // Public data must be the XML as a byte array: a null value makes MemoryStream throw
            // ArgumentNullException and any other type fails the cast.
            return (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream((byte[])xml));
        }

        [Fact]
        public void AnAudiometryTestIsSavedAsANoahActionAndLoadedBack()
        {
            InMemoryNoah noah = Noah(AudiometryModule);
            NOAHClient client = new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry);
            bool changed = false;
            client.SessionsChanged += (sender, e) => changed = true;

            ISession saved = SaveSession(client, "Screening", new AudiogramParser().Serialize(Audiogram(20)));

            // One audiogram session becomes exactly one action, coded as audiometric results in
            // format 502.
            INoahXAction action = Assert.Single(noah.CurrentSession.Actions);
            Assert.Equal((int)DataCode.AudiometricResults, action.DataType.Code);
            Assert.Equal(502, action.DataType.Format);
            // Action group and CreateDate hold the same value, and the reload below gets
            // CreateDate back unchanged.
            Assert.Equal(saved.CreateDate, action.ActionGroup);
            HIMSAAudiometricStandard himsa = Read<HIMSAAudiometricStandard>(action.PublicData);
            Assert.Equal("502", himsa.Version);
            Assert.Equal(new[] { SignalOutput_Type.AirConductorLeft, SignalOutput_Type.BoneConductorRight }, himsa.ToneThresholdAudiogram.Select(a => a.AudMeasurementConditions.StimulusSignalOutput).ToArray());
            TonePoints_Type[] left = himsa.ToneThresholdAudiogram[0].TonePoints.ToArray();
            // Points keep the reading order; the no-response reading still stores its 90 dB level
            // and is told apart only by its NoResponse status.
            Assert.Equal(new[] { "1000", "2000" }, left.Select(p => p.StimulusFrequency));
            Assert.Equal(new[] { 20m, 90m }, left.Select(p => p.StimulusLevel));
            Assert.Equal(new[] { PointStatus_Type.Normal, PointStatus_Type.NoResponse }, left.Select(p => p.TonePointStatus).ToArray());

            Assert.True(changed);
            Assert.Single(client.Sessions);

            // Read again from Noah, as after a new start.
            ISession loaded = Assert.Single(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry).Sessions);
            Assert.Equal("Screening", loaded.Name);
            Assert.Equal(saved.CreateDate, loaded.CreateDate);
            Assert.True(new AudiogramParser().TryParse(Assert.Single(loaded.Tests).Data, out AudiometryTest test));
            Assert.Equal(20, test.ReadingSets.First().Readings.OfType<ToneReading>().First().Db);
        }

        [Fact]
        public void ATympanogramIsSavedAsOneNoahActionAnEarAndLoadedBack()
        {
            InMemoryNoah noah = Noah(TympanometryModule);
            NOAHClient client = new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Tympanometry);
            TympanogramParser parser = new TympanogramParser();

            TympFile first = TympRecord(-50, 25);
            ((ITympTest)first.left.tympTest).Result = TympTestResult.A;
            SaveSession(client, "First", parser.Serialize(first));
            SaveSession(client, "Second", parser.Serialize(TympRecord(-10, 10)));

            INoahXAction[] actions = noah.CurrentSession.Actions.ToArray();
            // Two sessions of both ears give four actions, one per ear, left before right within a
            // session.
            Assert.Equal(4, actions.Length);
            Assert.Equal(new[] { DataCode.TympanometricResultsLeft, DataCode.TympanometricResultsRight }, actions.Take(2).Select(a => (DataCode)a.DataType.Code).ToArray());
            Assert.All(actions, a => Assert.Equal(501, a.DataType.Format));
            // Both ear actions of a session carry the same private data while their public data
            // differs per ear.
            Assert.Equal((byte[])actions[0].PrivateData, (byte[])actions[1].PrivateData);
            Tympanogram_Type leftEar = Read<AcousticImmittanceAssessment>(actions[0].PublicData).Tympanogram;
            Assert.Equal(EarSide_Type.Left, leftEar.Ear);
            Assert.Equal(226, leftEar.ProbeFrequency);
            Assert.Equal(-50, leftEar.PeakPressure);
            // An ear canal volume of 900 in the record comes out as 0.9 in the XML.
            Assert.Equal(0.5m, leftEar.PeakCompliance);
            Assert.Equal(0.9m, leftEar.EarCanalVolume);
            Assert.Equal("A", leftEar.TympanogramType);
            Assert.NotEmpty(leftEar.Points);
            // Only compliance points marked valid are written, in record order, with each pressure
            // converted to int.
            Assert.Equal(first.left.TympTest.ComplCrv.ComplPoint.Where(p => p.IsValid).Select(p => (int)p.Pressure).ToArray(), leftEar.Points.Select(p => p.Pressure).ToArray());
            Assert.Equal(25, Read<AcousticImmittanceAssessment>(actions[1].PublicData).Tympanogram.PeakPressure);

            // The two ears of a session list as one session; two sessions stay two.
            ISession[] loaded = new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Tympanometry).Sessions.ToArray();
            Assert.Equal(new[] { "First", "Second" }, loaded.Select(s => s.Name));
            Assert.True(parser.TryParse(Assert.Single(loaded[0].Tests).Data, out TympFile record));
            // Parsing the loaded data gives back both ears' peak pressures, so the single test
            // holds the whole record.
            Assert.Equal(new short[] { -50, 25 }, new[] { record.left.TympTest.Pressure, record.right.TympTest.Pressure });
        }

        [Fact]
        public void AStoredSessionIsUpdatedInItsActionAndDeleted()
        {
            InMemoryNoah noah = Noah(AudiometryModule);
            SaveSession(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry), "Screening", new AudiogramParser().Serialize(Audiogram(20)));

            NOAHSession session = (NOAHSession)Assert.Single(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry).Sessions);
            Assert.Equal("Screening", session.Name);
            session.Name = "Retest";
            session.Tests.Single().Data = new AudiogramParser().Serialize(Audiogram(35));
            // Update rewrites the existing action, so there is still a single action and it holds
            // the new 35 dB level.
            session.Update();

            INoahXAction action = Assert.Single(noah.CurrentSession.Actions);
            Assert.Equal(35m, Read<HIMSAAudiometricStandard>(action.PublicData).ToneThresholdAudiogram[0].TonePoints[0].StimulusLevel);
            ISession reloaded = Assert.Single(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry).Sessions);
            Assert.Equal("Retest", reloaded.Name);

            // Delete threw NotSupportedException before.
            session.Delete();

            // After Delete the action is gone from InMemoryNoah and a fresh client lists no
            // sessions.
            Assert.Empty(noah.CurrentSession.Actions);
            Assert.Empty(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry).Sessions);
        }

        [Fact]
        public void TheExaminerIsTheNoahUser()
        {
            InMemoryNoah noah = Noah(AudiometryModule);
            // NOAHUser reads the current user of InMemoryNoah on each access: the Name setter has
            // no effect and Save is not supported.
            NOAHUser examiner = new NOAHUser(noah);
            Assert.Equal("Jane Doe", examiner.Name);
            examiner.Name = "Someone else";
            Assert.Equal("Jane Doe", examiner.Name);
            Assert.Throws<NotSupportedException>(() => examiner.Save());

            SaveSession(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry), "Screening", new AudiogramParser().Serialize(Audiogram(20)));
            // Changing the logged-in user after the save shows which user each answer follows.
            noah.CurrentUser = new InMemoryNoahUser { Name = "Max Roe", Initials = "MR" };

            Assert.Equal(new[] { "Max Roe", "MR" }, new[] { examiner.Name, examiner.Initials });
            // A stored session's examiner is the user who stored it.
            ISession session = Assert.Single(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry).Sessions);
            // The stored examiner keeps the initials of the user at save time, while NOAHUser
            // follows whoever is logged in now.
            Assert.Equal("JD", ((NOAHSession)session).Examiner.Initials);
        }

        [Theory]
        [InlineData(AudiometryModule, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry, DataCode.AudiometricResults)]
        [InlineData(TympanometryModule, SELDAVEX.Common.DatabaseInterface.ModuleId.Tympanometry, DataCode.TympanometricResultsLeft)]
        public void ASessionOfAnotherModuleLoadsWithItsPublicData(int moduleId, SELDAVEX.Common.DatabaseInterface.ModuleId module, DataCode code)
        {
            InMemoryNoah noah = Noah(moduleId);
            // An action from module 1234 whose public data is not HIMSA XML.
            InMemoryNoahAction foreign = new InMemoryNoahAction(1234) { PublicData = new byte[] { 1, 2, 3 } };
            // Its data code is one the client's module loads, so the session list picks it up.
            foreign.DataType.Code = (int)code;
            noah.CurrentSession.Actions.Add(foreign);

            ISession session = Assert.Single(new NOAHClient(noah, module).Sessions);

            // The raw public data becomes the test data unchanged, and the session records the
            // foreign module id under AlienModuleID.
            Assert.Equal(new byte[] { 1, 2, 3 }, Assert.Single(session.Tests).Data);
            Assert.Equal(1234, ((NOAHSession)session)["AlienModuleID"]);
            // The other module's action is not deleted with the session.
            ((NOAHSession)session).Delete();
            Assert.Single(noah.CurrentSession.Actions);
        }

        [Fact]
        public void AnUpdatedTympanogramRefillsBothEarsAndADeleteRemovesBoth()
        {
            InMemoryNoah noah = Noah(TympanometryModule);
            TympanogramParser parser = new TympanogramParser();
            SaveSession(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Tympanometry), "First", parser.Serialize(TympRecord(-50, 25)));

            NOAHSession session = (NOAHSession)Assert.Single(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Tympanometry).Sessions);
            session.Tests.Single().Data = parser.Serialize(TympRecord(-80, 40));
            // Update writes both ear actions anew from the new record rather than adding more.
            session.Update();

            INoahXAction[] actions = noah.CurrentSession.Actions.ToArray();
            // Peak pressures now read -80 and 40, left then right.
            Assert.Equal(new[] { -80, 40 }, actions.Select(a => Read<AcousticImmittanceAssessment>(a.PublicData).Tympanogram.PeakPressure));
            Assert.Equal((byte[])actions[0].PrivateData, (byte[])actions[1].PrivateData);

            session.Delete();
            // Delete removes both ear actions of the session.
            Assert.Empty(noah.CurrentSession.Actions);
        }

        [Fact]
        public void ARecordWithoutTheRightEarSavesTheLeftEarOnly()
        {
            InMemoryNoah noah = Noah(TympanometryModule);

            SaveSession(new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Tympanometry), "Left only", new TympanogramParser().Serialize(TympRecord(-50, 0, withRight: false)));

            INoahXAction[] actions = noah.CurrentSession.Actions.ToArray();
            // The record's right test is not valid, yet two actions are written: the left holds
            // the XML, the right has null public data, and a log message names the right ear.
            Assert.Equal(-50, Read<AcousticImmittanceAssessment>(actions[0].PublicData).Tympanogram.PeakPressure);
            Assert.Null(actions[1].PublicData);
            Assert.Contains(logger.Messages, m => m.Contains("Right"));
        }

        [Fact]
        public void TheModuleGuidOfASessionSelectsItsModule()
        {
            InMemoryNoah noah = Noah(AudiometryModule);
            ISession session = new NOAHClient(noah, SELDAVEX.Common.DatabaseInterface.ModuleId.Audiometry).GetInstance<ISession>();
            // A session made by an audiometry client starts with the AUD module Guid.
            Assert.Equal(Bralera.DataProvider.Extensions.ModuleIdExtensions.ToGuid(Bralera.DataProvider.ModuleId.AUD), session.ModuleId);

            // The data provider fills a session with its own module Guid.
            session.ModuleId = Bralera.DataProvider.Extensions.ModuleIdExtensions.ToGuid(Bralera.DataProvider.ModuleId.IMP);
            session.GetInstance<ITest>().Data = new TympanogramParser().Serialize(TympRecord(-50, 25));
            // With the IMP Guid set, Save writes a left and a right tympanometry action although
            // the client is for audiometry, so the session's ModuleId picks the format.
            session.Save();

            Assert.Equal(new[] { DataCode.TympanometricResultsLeft, DataCode.TympanometricResultsRight }, noah.CurrentSession.Actions.Select(a => (DataCode)a.DataType.Code).ToArray());
        }
    }
}
