/*
 * Saves a staged audiometry test into the database as a session holding a single test. TrySave is
 * the checked entry point: it confirms the data is an audiometry test with reading sets and that a
 * patient and session exist. It rewrites automatic tests as manual-entry data and then calls
 * SaveTest. SaveTest fills in the session's module id, name and, for one database type, a printout
 * image, inserts the test, then locks the staging test and records the session's examiner.
 */
using Bralera.Common.Services;
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.Extensions;
using Bralera.DataProvider.Factories;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.TestDataParser;
using IA.Atlas.Adapter;
using System;
using System.Linq;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class AudiometryTestSaver : ITestSaver
    {
        private readonly AmpliTestLoader ampliTestLoader;
        private readonly IDatabase database;
        private readonly IExaminerReader examinerReader;
        private readonly PrintoutBuilder printoutBuilder;
        private readonly ITestCreator testCreator;
        private readonly ITestFactory testFactory;
        private readonly ITestReader testReader;

        public AudiometryTestSaver(AmpliTestLoader ampliTestLoader, IDatabaseProvider databaseProvider, PrintoutBuilder printoutBuilder, ITestFactory testFactory, ITestReader testReader, ITestCreator testCreator, IExaminerReader examinerReader)
        {
            database = databaseProvider?.Database;
            this.printoutBuilder = printoutBuilder;
            this.ampliTestLoader = ampliTestLoader;
            this.testFactory = testFactory;
            this.testReader = testReader;
            this.testCreator = testCreator;
            this.examinerReader = examinerReader;
        }

        public bool CanSave(StagingTest test)
        {
            return ampliTestLoader.IsTestOfSpecificType<AudiometryTest>(test.Data);
        }

        public void SaveTest(StagingTest stagingTest, ISession sessionContext)
        {
            // Without a selected patient nothing is written and the staging test stays editable.
            if (database.SelectedPatient == null)
                return;

            if (sessionContext != null)
            {
                // The module id source depends on the database type: HAT uses the AUD module id,
                // and any other type uses the audiometry module GUID string.
                sessionContext.ModuleId = database.DatabaseType == DatabaseType.HAT
                    ? ModuleId.AUD.ToGuid()
                    : new Guid(ModulesGuidProvider.AudiometryModuleGuid);
                // Underscores in the source type become spaces, so a Manual_Entry test gets a name
                // ending in "Manual Entry".
                sessionContext.Name = $"{stagingTest.TestType.ToString()} {stagingTest.TestSourceType.ToString().Replace("_", " ")}";

                var test = testFactory.CreateNewTest();
                if (database.DatabaseType == DatabaseType.IApp)
                {
                    // The serialized printout image is attached only for IApp databases; other
                    // database types get no image from here.
                    sessionContext.Image = printoutBuilder.BuildPrintoutSerializedFixedDocumentSequence(stagingTest, DocumentHandler.Serialize);
                }
                CopyTestData(stagingTest, test);
                // Set after CopyTestData, so it replaces the name copied from the staging test.
                test.Name = "AudTest";
                testCreator.Insert(sessionContext, new[] { test });

                // Marked read-only only after the insert; the examiner is the first one read for
                // the session, or the default value when none is returned.
                stagingTest.IsReadOnly = true;
                stagingTest.Examiner = examinerReader.Get(sessionContext).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns false for a test of another type, one with no reading sets or data that fails
        /// to load, and when there is no selected patient or session; otherwise true.
        /// </summary>
        public bool TrySave(StagingTest test, ISession sessionContext, out bool requiredNewTest)
        {
            requiredNewTest = false;
            // Nothing is saved without a selected patient or a session.
            if (CanSave(test) && database.SelectedPatient != null && sessionContext != null)
            {
                if (ampliTestLoader.TryLoadTest(test.Data, out AudiometryTest loadedTest))
                {
                    if (IsEmpty(loadedTest))
                    {
                        return false;
                    }
                    if (loadedTest.TestSourceType == TestSourceType.AutoTest)
                    {
                        // Tells the caller that the saved data differs from what was staged,
                        // because the automatic test is rebuilt as a manual-entry test.
                        requiredNewTest = true;

                        DeviceSettingsFromCustomDataBuilder deviceSettingsFromCustomDataBuilder = new DeviceSettingsFromCustomDataBuilder();
                        AudiometryTestBuilder audiometryTestBuilder;

                        if (loadedTest.Source != null)
                        {
                            // Device settings come only from the recorded source device; with no
                            // source the settings builder is built with no values supplied.
                            deviceSettingsFromCustomDataBuilder
                                .WithProductName(loadedTest.Source.DeviceName)
                                .WithCalibrationDate(loadedTest.Source.CalibratedAt);

                            // A serial number that is not an integer, such as one containing
                            // letters, is left out, while "12345" becomes 12345.
                            if (int.TryParse(loadedTest.Source.SerialNumber, out int serialNo))
                                deviceSettingsFromCustomDataBuilder.WithSerialNumber(serialNo);
                        }

                        // Only the date, examiner, test type, device settings and reading sets are
                        // carried over; average noise is not passed to this builder.
                        audiometryTestBuilder = new AudiometryTestBuilder()
                               .WithTestSourceType(TestSourceType.Manual_Entry)
                               .WithDateOfTest(loadedTest.DateOfTest)
                               .WithExaminer(loadedTest.Examiner)
                               .WithAudiogramTestType(loadedTest.TestType)
                               .HavingDeviceSettings(deviceSettingsFromCustomDataBuilder.Build());

                        foreach (ReadingSet readingSet in loadedTest.ReadingSets)
                        {
                            audiometryTestBuilder.HavingReadingSet(readingSet);
                        }

                        test.Data = new AudiogramParser().Serialize(audiometryTestBuilder.Build());
                        // Updating the source type as well as the data makes SaveTest name the
                        // session with "Manual Entry".
                        test.TestSourceType = TestSourceType.Manual_Entry;
                    }

                    SaveTest(test, sessionContext);
                    return true;
                }
            }
            return false;
        }

        private void CopyTestData(StagingTest source, Bralera.DataProvider.ITest target)
        {
            target.Data = source.Data;
            target.Name = source.Name;
        }

        private bool IsEmpty(AudiometryTest audTest)
        {
            return !audTest.ReadingSets.Any();
        }
    }
}
