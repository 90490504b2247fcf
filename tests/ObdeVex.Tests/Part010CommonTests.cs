/*
 * Exercises the shared services, view models, settings and database bridges that the program's
 * modules build on, each fact checking one behaviour through its public calls and events. Most
 * facts record what a service raises or stores in plain lists, then compare those lists with the
 * expected sequence. Several facts replace process-wide state (the UI culture, module settings,
 * the static database and connection instances) and put it back in finally blocks, so later facts
 * start from the values they expect. The collection attribute keeps these facts from running in
 * parallel with the other facts in the same xUnit collection, because they share that state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Bralera.DataProvider;
using IA.Database.AtlasDatabase;
using InMemoryCommonDatabase;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Common.Settings;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Common.Enums;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.Tools;
using ObdeVex.Modules.Common.ViewModels;
using Prism.Events;
using Prism.Ioc;
using UpdateServer;
using Xunit;
using I18n = ObdeVex.I18nResources.Properties.Resources;
using ModuleSettings = ObdeVex.Modules.Common.Properties.Settings;
using ModuleType = ObdeVex.Modules.Common.Events.ModuleType;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The Common module (010): staging tests, the presented tests, saving, settings pages and
    /// services, the patient databases.
    /// </summary>
    [Collection("UI culture")]
    public class Part010CommonTests
    {
        /// <summary>
        /// One loader with only the audiogram parser, shared by every fact. Records made by
        /// AudiogramRecord are written by the same parser type, so this loader can read them back.
        /// </summary>
        private static readonly AmpliTestLoader Loader = new AmpliTestLoader(new IAmpliTestParser[] { new AudiogramParser() });

        /// <summary>
        /// Builds an audiometry test with the given source type and date, then serializes it into
        /// the byte record that the staging builder takes as input.
        /// </summary>
        private static byte[] AudiogramRecord(TestSourceType sourceType, DateTime date)
        {
            AudiometryTest test = new AudiometryTestBuilder().WithTestSourceType(sourceType).WithDateOfTest(date).Build();
            return new AudiogramParser().Serialize(test);
        }

        /// <summary>
        /// The builder reads type, source and date from the record itself, while the name comes
        /// from the caller.
        /// </summary>
        [Fact]
        public void AStagingTestIsBuiltFromATestRecord()
        {
            var builder = new StagingTestBuilder(Loader);
            byte[] record = AudiogramRecord(TestSourceType.Bekesy, new DateTime(2021, 3, 4));

            StagingTest test = builder.Build(record, name: "AudTest");

            // Assert.Same shows the builder keeps the caller's array as the test's data rather
            // than a copy.
            Assert.Same(record, test.Data);
            Assert.Equal(TestType.Audiometry, test.TestType);
            Assert.Equal(TestSourceType.Bekesy, test.TestSourceType);
            Assert.Equal(new DateTime(2021, 3, 4), test.Date.Date);
            Assert.Equal("AudTest", test.Name);
            Assert.False(test.IsReadOnly);

            // Three arbitrary bytes that no parser recognises give an Unknown test dated today
            // instead of an exception.
            StagingTest unknown = builder.Build(new byte[] { 1, 2, 3 });
            Assert.Equal(TestType.Unknown, unknown.TestType);
            Assert.Equal(DateTime.Today, unknown.Date);
        }

        /// <summary>
        /// Main-test changes are reported only when the main test actually changes, and the visible
        /// list ignores duplicates and tests it does not hold.
        /// </summary>
        [Fact]
        public void ThePresentedTestsTellWhatChanged()
        {
            var service = new PresentedTestService();
            var mainChanges = new List<StagingTest>();
            var removed = new List<StagingTest>();
            service.MainTestChangedEvent += (s, t) => mainChanges.Add(t);
            service.VisibleTestRemoved += (s, t) => removed.Add(t);
            StagingTest first = new StagingTest();
            StagingTest second = new StagingTest();

            // Selecting first twice and then null raises the event twice, for first and then for
            // null. The repeated selection is skipped because the main test did not change.
            service.SelectMain(first);
            service.SelectMain(first);
            service.SelectMain(null);
            Assert.Equal(new[] { first, null }, mainChanges);

            // Adding first a second time leaves one entry. Removing a fresh test that was never
            // added changes nothing and raises no VisibleTestRemoved, so the list ends as first,
            // second.
            service.AddTest(first);
            service.AddTest(first);
            service.AddTest(second);
            service.RemoveTest(new StagingTest());
            Assert.Equal(new[] { first, second }, service.VisibleTests);

            // Clearing raises VisibleTestRemoved once for each visible test, in list order. That
            // accounts for the whole removed list, which shows the earlier removal of an unknown
            // test raised nothing.
            service.RemoveAllVisibleTests();
            Assert.Empty(service.VisibleTests);
            Assert.Equal(new[] { first, second }, removed);
        }

        /// <summary>
        /// Fake saver that accepts a single test type and records each save with the session it was
        /// given. It lets the fact see which saver the storage service picked.
        /// </summary>
        private class RecordingSaver : ITestSaver
        {
            /// <summary>
            /// The only test type this saver reports it can save.
            /// </summary>
            private readonly TestType takes;
            /// <summary>
            /// Value handed back through TrySave's out parameter, so the fact can check that the
            /// storage service passes it on.
            /// </summary>
            private readonly bool requiresNewTest;

            public RecordingSaver(TestType takes, bool requiresNewTest)
            {
                this.takes = takes;
                this.requiresNewTest = requiresNewTest;
            }

            /// <summary>
            /// Every save in call order, as test and session pairs.
            /// </summary>
            public List<(StagingTest Test, ISession Session)> Saved { get; } = new List<(StagingTest, ISession)>();

            public bool CanSave(StagingTest test) => test.TestType == takes;

            public void SaveTest(StagingTest test, ISession sessionContext) => Saved.Add((test, sessionContext));

            /// <summary>
            /// Never fails: it records the save, reports the configured new-test flag and always
            /// returns true.
            /// </summary>
            public bool TrySave(StagingTest test, ISession sessionContext, out bool requiredNewTest)
            {
                SaveTest(test, sessionContext);
                requiredNewTest = requiresNewTest;
                return true;
            }
        }

        /// <summary>
        /// Minimal session holding only settable properties, so a test can carry a session without
        /// any database.
        /// </summary>
        private class TestSession : ISession
        {
            public DateTime CreateDate { get; set; }
            public string Description { get; set; }
            public string Image { get; set; }
            public Guid ModuleId { get; set; }
            public string Name { get; set; }
            public DateTime UpdateDate { get; set; }
        }

        /// <summary>
        /// The storage service asks each saver in turn whether it can save the test and hands the
        /// test to the one that can.
        /// </summary>
        [Fact]
        public void ATestIsSavedIntoItsSessionByTheSaverThatTakesIt()
        {
            var tympSaver = new RecordingSaver(TestType.Tympanometry, false);
            var audSaver = new RecordingSaver(TestType.Audiometry, true);
            // Savers are listed tympanometry first, so choosing the audiometry saver shows the
            // choice follows CanSave rather than list position.
            var storage = new StorageService(new ITestSaver[] { tympSaver, audSaver });
            var prepared = new List<StagingTest>();
            // The prepare event receives the staging test before saving, so a subscriber can
            // adjust it.
            storage.PrepareTestBeforeSaveEvent += prepared.Add;
            var session = new TestSession();
            var test = new StagingTest { TestType = TestType.Audiometry, Session = session };

            storage.PrepareTestBeforeSave(test);
            Assert.True(storage.TrySave(test));

            Assert.Equal(new[] { test }, prepared);
            Assert.Empty(tympSaver.Saved);
            // The audiometry test reaches only the audiometry saver, with the session it carried.
            // The saver's true new-test flag surfaces as RequiredNewTest.
            Assert.Equal(session, Assert.Single(audSaver.Saved).Session);
            Assert.True(storage.RequiredNewTest);

            // No saver takes Unknown, so TrySave fails and RequiredNewTest falls back to false
            // even though the previous save had set it to true.
            Assert.False(storage.TrySave(new StagingTest { TestType = TestType.Unknown }));
            Assert.False(storage.RequiredNewTest);
        }

        /// <summary>
        /// The localization service sets both the thread's UI culture and the resource class's
        /// culture, and reports the culture name through its callback.
        /// </summary>
        [Fact]
        public void TheLocalizationServiceSwitchesTheCultureOfTheStrings()
        {
            // Both values are captured first because the service changes process-wide culture
            // state, which the finally block restores.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            CultureInfo resourcesBefore = I18n.Culture;
            try
            {
                var reported = new List<string>();
                // Built with en-GB as the starting culture. The callback is not called during
                // construction, only on an explicit change.
                var service = new LocalizationService(typeof(I18n), "en-GB", reported.Add);
                Assert.Equal("en-GB", service.GetCurrentCultureInfo().Name);
                Assert.Empty(reported);
                Assert.Contains(CultureInfo.InvariantCulture, service.AvailableLocalizations);

                service.SetCurrentCultureInfo(CultureInfo.GetCultureInfo("de-DE"));

                Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("de-DE", I18n.Culture.Name);
                Assert.Equal(new[] { "de-DE" }, reported);
                // With the UI culture switched to de-DE, the OK resource is asserted equal to its
                // invariant-culture value.
                Assert.Equal(I18n.ResourceManager.GetString("OK", CultureInfo.InvariantCulture), I18n.OK);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
                // Clearing the default UI culture for new threads undoes any default the service
                // may have set, so threads started later are not left in de-DE.
                CultureInfo.DefaultThreadCurrentUICulture = null;
                I18n.Culture = resourcesBefore;
            }
        }

        private class PrintoutSettings : IPrintoutSettingsService
        {
            public bool AddComment { get; set; }
            public bool CalibrationDateVisibility { get; set; }
            public byte[] CustomLogoAsByteArray { get; set; }
            public string PrintoutAdditionalText { get; set; }
            public string PrintoutHeaderText { get; set; }
            public int Saves { get; private set; }
            public void Save() => Saves++;
        }

        /// <summary>
        /// Cancelling reloads the page from the settings object without saving. Saving copies the
        /// page's edits back and calls Save exactly once.
        /// </summary>
        [Fact]
        public void ThePdfPageStoresThePrintoutSettingsOnSaveAndDropsEditsOnCancel()
        {
            var settings = new PrintoutSettings { PrintoutHeaderText = "Clinic", CalibrationDateVisibility = true };
            var aggregator = new EventAggregator();
            // The page subscribes to the aggregator's settings events, so publishing those events
            // drives it the way the settings dialog would.
            var page = new PrintoutSettingsViewModel(settings, new IOService(), aggregator);
            Assert.Equal("PDF", new PdfSettingsViewModel().Title);
            Assert.Equal("Clinic", page.PrintoutHeaderText);

            page.PrintoutHeaderText = "Other clinic";
            // Cancel puts the edited header back to the stored value and leaves the save counter
            // at zero.
            aggregator.GetEvent<SettingsCancelEvent>().Publish();
            Assert.Equal("Clinic", page.PrintoutHeaderText);
            Assert.Equal(0, settings.Saves);

            page.PrintoutHeaderText = "Other clinic";
            page.CalibrationDateVisibility = false;
            page.CustomLogo = new byte[] { 1 };
            // After save, the header, the calibration-date flag and the logo bytes all appear in
            // the settings object, with one Save call.
            aggregator.GetEvent<SettingsSaveEvent>().Publish();
            Assert.Equal("Other clinic", settings.PrintoutHeaderText);
            Assert.False(settings.CalibrationDateVisibility);
            Assert.Equal(new byte[] { 1 }, settings.CustomLogoAsByteArray);
            Assert.Equal(1, settings.Saves);
        }

        /// <summary>
        /// The About page takes its title from the resources and its two address values from the
        /// module settings. Its open and mail commands exist.
        /// </summary>
        [Fact]
        public void TheAboutPageShowsTheVendorsAddresses()
        {
            var page = new AboutSettingsViewModel(new PrintoutSettingsService(ModuleSettings.Default));

            Assert.Equal(I18n.About, page.Title);
            Assert.Equal(ModuleSettings.Default.BraleraHomePageAddress, page.BraleraHomePageAddress);
            Assert.Equal(ModuleSettings.Default.BraleraMailAddress, page.BraleraMailAddress);
            Assert.NotNull(page.OpenMainPage);
            Assert.NotNull(page.SendMailTo);
        }

        /// <summary>
        /// Relies on the output folder holding no manual file, which the first assertion checks
        /// before OpenManual is asked to find one.
        /// </summary>
        [Fact]
        public void TheHelpPageOpensNoManualWhenNoneIsBesideTheProgram()
        {
            var page = new HelpSettingsViewModel();

            Assert.Equal(I18n.Help, page.Title);
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Utils.ManualFileName)));
            Assert.False(Utils.OpenManual());
            // With no manual present, running the command must not throw. An exception would fail
            // the fact.
            page.OpenManual.Execute(null);
        }

        /// <summary>
        /// The invariant culture offered by the localization service is left out of the language
        /// list. The chosen language reaches the service only when settings are saved.
        /// </summary>
        [Fact]
        public void TheGeneralPageListsTheLanguagesAndStoresTheChosenOneOnSave()
        {
            var localization = new RecordingLocalization();
            var aggregator = new EventAggregator();
            // The three trailing constructor arguments are null; picking a language and saving do
            // not need them.
            var page = new GeneralSettingsViewModel(localization, aggregator, new Version(1, 0), null, null, null);

            Assert.Equal(new[] { "en-GB", "de-DE" }, page.AvailableCultures.Select(c => c.Name));
            Assert.Equal("en-GB", page.SelectedCulture.Name);
            Assert.Null(page.Message);

            // Picking another culture sets a message right away, but SetCurrentCultureInfo is not
            // called until the save event below.
            page.SelectedCulture = CultureInfo.GetCultureInfo("de-DE");
            Assert.NotNull(page.Message);
            aggregator.GetEvent<SettingsSaveEvent>().Publish();
            Assert.Equal(new[] { "de-DE" }, localization.Set.Select(c => c.Name));
        }

        private class RecordingLocalization : ILocalizationService
        {
            public List<CultureInfo> Set { get; } = new List<CultureInfo>();

            public IEnumerable<CultureInfo> AvailableLocalizations => new[]
            {
                CultureInfo.InvariantCulture, CultureInfo.GetCultureInfo("en-GB"), CultureInfo.GetCultureInfo("de-DE")
            };

            public CultureInfo GetCurrentCultureInfo() => CultureInfo.GetCultureInfo("en-GB");

            public void SetCurrentCultureInfo(CultureInfo value) => Set.Add(value);
        }

        /// <summary>
        /// Saving publishes save, save-completed and closing in that order. Closing without saving
        /// publishes cancel and then closing. PopupClosing is raised on both paths.
        /// </summary>
        [Fact]
        public void TheSettingsDialogPublishesSaveOrCancelThenClosing()
        {
            var aggregator = new EventAggregator();
            var published = new List<string>();
            aggregator.GetEvent<SettingsSaveEvent>().Subscribe(() => published.Add("save"));
            aggregator.GetEvent<SettingsSaveCompletedEvent>().Subscribe(() => published.Add("saved"));
            aggregator.GetEvent<SettingsCancelEvent>().Subscribe(() => published.Add("cancel"));
            aggregator.GetEvent<SettingsClosingEvent>().Subscribe(() => published.Add("closing"));
            // The dialog gets a region manager with no regions and a null last argument. Saving
            // and closing are asserted to run with these.
            var dialog = new SettingsDialogViewModel(aggregator, new StubRegionManager(), null);
            int closed = 0;
            dialog.PopupClosing += (s, e) => closed++;

            dialog.SaveCommand.Execute(null);
            Assert.Equal(new[] { "save", "saved", "closing" }, published);

            published.Clear();
            // This is the close path that does not save, such as the window being closed. It
            // cancels first so pages can drop their edits before closing.
            dialog.PopupCloseRequested();
            Assert.Equal(new[] { "cancel", "closing" }, published);
            // Two closings, one for the save path and one for the close request.
            Assert.Equal(2, closed);
        }

        /// <summary>
        /// Region manager with no regions whose navigation calls do nothing, enough for the
        /// settings dialog to be constructed.
        /// </summary>
        private class StubRegionManager : Prism.Regions.IRegionManager
        {
            public Prism.Regions.IRegionCollection Regions { get; } = new EmptyRegions();

            public Prism.Regions.IRegionManager RegisterViewWithRegion(string regionName, Type viewType) => this;

            public void RequestNavigate(string regionName, Uri source)
            {
            }

            public void RequestNavigate(string regionName, string source)
            {
            }

            /// <summary>
            /// Region collection that is always empty: lookups by name throw KeyNotFoundException,
            /// name checks and removals report false, and CollectionChanged is never raised.
            /// </summary>
            private class EmptyRegions : List<Prism.Regions.IRegion>, Prism.Regions.IRegionCollection
            {
                public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

                public Prism.Regions.IRegion this[string regionName] => throw new KeyNotFoundException();

                public bool ContainsRegionWithName(string regionName) => false;

                public bool Remove(string regionName) => false;
            }
        }

        /// <summary>
        /// An update is offered only when the server's version is higher than the installed one. An
        /// unreachable server ends the check in an error.
        /// </summary>
        [Fact]
        public void TheUpdaterOffersOnlyANewerVersion()
        {
            // The updater reads its address from shared module settings, so the original value is
            // kept and restored in finally.
            string urlBefore = ModuleSettings.Default.UpdaterUrl;
            try
            {
                using (var server = new UpdateServerStandIn("2.1.0.0", new byte[] { 1, 2 }))
                {
                    ModuleSettings.Default.UpdaterUrl = server.DescriptorAddress;

                    var older = new ApplicationUpdaterService(new Version(2, 0, 5, 0));
                    Assert.Equal("2.0.5.0", older.GetInstalledVersion());
                    Assert.False(older.UpdateArgs.IsUpdateAvailable);
                    CheckAndWait(older);
                    Assert.Null(older.UpdateArgs.Error);
                    Assert.True(older.UpdateArgs.IsUpdateAvailable);
                    Assert.Equal("2.1.0.0", older.UpdateArgs.CurrentVersion);
                    Assert.Equal(server.BaseAddress + "setup.exe", older.UpdateArgs.DownloadUrl.ToString());

                    var same = new ApplicationUpdaterService(new Version(2, 1, 0, 0));
                    CheckAndWait(same);
                    Assert.False(same.UpdateArgs.IsUpdateAvailable);
                    Assert.Null(same.UpdateArgs.Error);
                    Assert.False(same.TryDownloadUpdateAndCloseApp());
                }

                // The server is gone: the check ends in a network error.
                var offline = new ApplicationUpdaterService(new Version(1, 0));
                // The server was disposed when the using block ended, so the descriptor request
                // fails. The failure is reported as a WebException in the update arguments, not
                // thrown.
                CheckAndWait(offline);
                Assert.IsType<System.Net.WebException>(offline.UpdateArgs.Error);
                Assert.False(offline.UpdateArgs.IsUpdateAvailable);
            }
            finally
            {
                ModuleSettings.Default.UpdaterUrl = urlBefore;
            }
        }

        /// <summary>
        /// Runs one update check and blocks until UpdateChecked fires. The fact fails if that takes
        /// longer than twenty seconds.
        /// </summary>
        private static void CheckAndWait(ApplicationUpdaterService updater)
        {
            using (var checkedEvent = new ManualResetEventSlim())
            {
                // The handler is attached before the check starts, so a check that finishes
                // quickly still sets the event.
                updater.UpdateChecked += (s, e) => checkedEvent.Set();
                updater.StartCheckForUpdate(false);
                Assert.True(checkedEvent.Wait(TimeSpan.FromSeconds(20)));
            }
        }

        /// <summary>
        /// Maps between PassingLevels values and decibel numbers in both directions. Anything that
        /// is not an enabled level value maps to NoLimit.
        /// </summary>
        [Fact]
        public void PassLevelsAreLevelsInStepsOfFiveAndNoLimitIsStoredAsNotEnabled()
        {
            Assert.Equal(-10, PassLevelResolver.Resolve(PassingLevels.LevelMinus10));
            Assert.Equal(25, PassLevelResolver.Resolve(PassingLevels.Level25));
            Assert.Equal(70, PassLevelResolver.Resolve(PassingLevels.Level70));
            // 25 with the level enabled gives Level25. The same number disabled, 23 (off the
            // five-step grid) and 75 (above Level70) all give NoLimit.
            Assert.Equal(PassingLevels.Level25, PassLevelResolver.Resolve(25, true));
            Assert.Equal(PassingLevels.NoLimit, PassLevelResolver.Resolve(25, false));
            Assert.Equal(PassingLevels.NoLimit, PassLevelResolver.Resolve(23, true));
            Assert.Equal(PassingLevels.NoLimit, PassLevelResolver.Resolve(75, true));
            // NoLimit has no numeric level, so asking for one throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => PassLevelResolver.Resolve(PassingLevels.NoLimit));
        }

        /// <summary>
        /// Loading keeps one entry per offered frequency. Saving writes out every offered
        /// frequency, presented or not.
        /// </summary>
        [Fact]
        public void TheAutoTestFrequenciesAreLoadedAndStoredWithTheirPassLevels()
        {
            var frequencies = new TestFreqsCollectionSettingViewModel();

            // Two entries for 1000, one for 4000 with its level disabled, and one for 1234, which
            // is not among the offered frequencies.
            frequencies.SetAccordingToSetting(new[]
            {
                new ObdeVex.AutoTestTools.FrequencySetting { Frequency = 1000, IsPresented = true, PassLevel = 25, IsPassLevelEnabled = true },
                new ObdeVex.AutoTestTools.FrequencySetting { Frequency = 1000, IsPresented = false, PassLevel = 40, IsPassLevelEnabled = true },
                new ObdeVex.AutoTestTools.FrequencySetting { Frequency = 4000, IsPresented = true, PassLevel = 30, IsPassLevelEnabled = false },
                new ObdeVex.AutoTestTools.FrequencySetting { Frequency = 1234, IsPresented = true, PassLevel = 10, IsPassLevelEnabled = true }
            });

            // The first entry of a frequency wins; frequencies that are not offered are ignored.
            Assert.Equal(2, frequencies.SetFrequenciesCount);
            // Eleven offered frequencies from 125 to 8000 in ascending order, including the ones
            // never set.
            ObdeVex.AutoTestTools.FrequencySetting[] stored = frequencies.GetArrayForSave();
            Assert.Equal(new short[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 }, stored.Select(f => f.Frequency));
            ObdeVex.AutoTestTools.FrequencySetting f1000 = stored.Single(f => f.Frequency == 1000);
            // 1000 keeps its first entry, presented with level 25. The later entry with level 40
            // was dropped.
            Assert.True(f1000.IsPresented && f1000.IsPassLevelEnabled);
            Assert.Equal(25, f1000.PassLevel);
            ObdeVex.AutoTestTools.FrequencySetting f4000 = stored.Single(f => f.Frequency == 4000);
            Assert.True(f4000.IsPresented);
            Assert.False(f4000.IsPassLevelEnabled);
            // 4000 stays presented, but with its pass level disabled the stored level is 0, not
            // the loaded 30.
            Assert.Equal(0, f4000.PassLevel);

            // Marking 125, the first frequency in the list, raises the set count from 2 to 3.
            frequencies.TestFreqSettingViewModelCollecion.First().IsSet = true;
            Assert.Equal(3, frequencies.SetFrequenciesCount);
        }

        /// <summary>
        /// The pass level moves one step at a time between LevelMinus10 and NoLimit. At either end
        /// the step command is disabled and running it leaves the level where it is.
        /// </summary>
        [Fact]
        public void AFrequencysPassLevelStepsWithinTheLevels()
        {
            var frequency = new TestFreqSettingViewModel();
            // A new frequency starts at the lowest level, so there is nothing below it.
            Assert.False(frequency.PreviousLevel.CanExecute(null));

            // Running the disabled command anyway keeps LevelMinus10. One step up gives
            // LevelMinus5.
            frequency.PreviousLevel.Execute(null);
            Assert.Equal(PassingLevels.LevelMinus10, frequency.PassLevel);
            frequency.NextLevel.Execute(null);
            Assert.Equal(PassingLevels.LevelMinus5, frequency.PassLevel);

            // NoLimit is the top of the range, so the next-level command is disabled and running
            // it changes nothing.
            frequency.PassLevel = PassingLevels.NoLimit;
            Assert.False(frequency.NextLevel.CanExecute(null));
            frequency.NextLevel.Execute(null);
            Assert.Equal(PassingLevels.NoLimit, frequency.PassLevel);
        }

        [Fact]
        public void AStoredPassLevelBelowTheMinimalThresholdIsMarkedOnLoad()
        {
            // Minimal threshold 30, with a stored 1000 Hz pass level of 25, which is below it.
            var settings = new ObdeVex.AutoTestTools.Services.AutoTestSettingServiceMock { MinimalThreshold = 30 };
            settings.Frequencies = new[] { new ObdeVex.AutoTestTools.FrequencySetting { Frequency = 1000, IsPresented = true, PassLevel = 25, IsPassLevelEnabled = true } };

            // The second constructor argument is null; loading and checking the levels are
            // asserted to work without it.
            var page = new AutoTestSettingsViewModel(settings, null);

            Assert.True(page.IsPassLevelLowerThanMinThreshold);
            // The page raises its warning flag, and the one frequency that is set is marked as the
            // offending one.
            Assert.True(page.TestFreqsCollectionSettingViewModel.TestFreqSettingViewModelCollecion.Single(f => f.IsSet).IsMarked);
        }

        [Fact]
        public void ModuleSettingsAreFoundByNameAndMadeOnce()
        {
            // Module settings are made on first request and reused after that. Names are matched
            // case-sensitively.
            var settings = new ObdeVexSettings();

            ObdeVexModuleSettings aud = settings.GetSettingsForModule("Aud");
            Assert.Same(aud, settings.GetSettingsForModule("Aud"));
            // "aud" differs from "Aud" only in case and still gets its own entry, giving two
            // entries in all.
            Assert.NotSame(aud, settings.GetSettingsForModule("aud"));
            Assert.Equal(2, settings.Settings.Count);
        }

        /// <summary>
        /// Empty-test provider for a single test type, binding each new test to the patient it is
        /// given.
        /// </summary>
        private class EmptyTestProvider : IEmptyTestProvider
        {
            private readonly TestType testType;

            public EmptyTestProvider(TestType testType)
            {
                this.testType = testType;
            }

            public StagingTest GetEmptyTest(Bralera.DataProvider.IPatient patient) => new StagingTest { TestType = testType, Patient = patient };

            /// <summary>
            /// Succeeds only when the requested type is this provider's type; any other type yields
            /// null and false.
            /// </summary>
            public bool TryGetEmptyTest(Bralera.DataProvider.IPatient patient, TestType testType, out StagingTest test)
            {
                test = testType == this.testType ? GetEmptyTest(patient) : null;
                return test != null;
            }
        }

        /// <summary>The Atlas host that the program connects to, with its examiner signed in.</summary>
        private static InMemoryDatabase AtlasHost()
        {
            // Sets the in-memory host as the static AtlasDatabase instance, so every bridge opened
            // afterwards uses it. Each call replaces the host left by the previous fact.
            var host = new InMemoryDatabase(SELDAVEX.Common.DatabaseInterface.DatabaseType.SQL);
            AtlasDatabase.Instance = host;
            host.SelectedExaminer = new InMemoryExaminer { Id = 3, Name = "Dr Who" };
            return host;
        }

        /// <summary>
        /// When the host has no selected patient, getting the database opens the picker once and
        /// uses the patient it returns. Later calls reuse that patient.
        /// </summary>
        [Fact]
        public void TheAtlasBridgeOpensThePatientPickerWhenNoPatientIsSelected()
        {
            InMemoryDatabase host = AtlasHost();
            var picked = new InMemoryPatient { Id = 7, FirstName = "Ann", LastName = "Lee" };
            int picks = 0;
            // The picker counts its calls and always returns the same patient. The count shows
            // whether the bridge opened it.
            host.PatientPicker = () =>
            {
                picks++;
                return picked;
            };

            // ModulesGuid is a static field declared near the end of the class. It is only read
            // here at run time, so its position does not matter.
            var factory = new AtlasDatabaseFactory { AppGuid = ModulesGuid };
            Bralera.DataProvider.IDatabase database = factory.GetDatabase();

            Assert.Equal(1, picks);
            Assert.Equal(DatabaseType.Atlas, database.DatabaseType);
            Assert.Equal("Ann", database.SelectedPatient.FirstName);
            // The factory exposes the same host object it found on the static instance.
            Assert.Same(host, factory.CommonDbDatabase);

            // With a patient selected the picker stays closed; empty tests are made for it.
            factory.GetDatabase();
            Assert.Equal(1, picks);

            // One provider per type. The service gets the bridge's database through a fixed
            // provider, so empty tests go to its selected patient.
            var emptyTests = new EmptyTestService(
                new IEmptyTestProvider[] { new EmptyTestProvider(TestType.Audiometry), new EmptyTestProvider(TestType.Tympanometry) },
                new FixedDatabaseProvider(database));
            // One empty test per provider, in provider order.
            TestType[] emptyTypes = emptyTests.CreateEmptyTestForEachActiveEmptyTestProvider().Select(t => t.TestType).ToArray();
            Assert.Equal(new[] { TestType.Audiometry, TestType.Tympanometry }, emptyTypes);
            Assert.True(emptyTests.TryGetEmptyTest(TestType.Tympanometry, out StagingTest tymp));
            Assert.Same(database.SelectedPatient, tymp.Patient);
            // No provider handles Unknown, so the lookup fails.
            Assert.False(emptyTests.TryGetEmptyTest(TestType.Unknown, out _));
        }

        [Fact]
        public void TheNoahBridgeOpensTheClientSelectedInNoahForTheModule()
        {
            // In-memory connection built with the module id that the factory below asks for.
            // SelectNewClient gives it a selected client.
            var noah = new InMemoryNoah(8781825);
            noah.CurrentUser = new InMemoryNoahUser { Name = "Jane Doe", Initials = "JD" };
            noah.SelectNewClient();
            // The connection is a static instance shared by the process, so the previous one is
            // restored in finally.
            SELDAVEX.Database.NoahDatabaseNext.INoahXModuleInterface before = SELDAVEX.Database.NoahDatabaseNext.NoahXConnection.Instance;
            try
            {
                SELDAVEX.Database.NoahDatabaseNext.NoahXConnection.Instance = noah;
                var factory = new NoahDatabaseFactory { ModuleId = 8781825 };

                Bralera.DataProvider.IDatabase database = factory.GetDatabase();

                Assert.Equal(DatabaseType.NOAH, database.DatabaseType);
                Assert.NotNull(database.SelectedPatient);
                Assert.Equal("Jane Doe", database.SelectedExaminer.Name);
                // The factory's common database is the connection-backed database type, not the
                // in-memory object itself.
                Assert.IsType<SELDAVEX.Database.NoahDatabaseNext.NoahDatabase>(factory.CommonDbDatabase);

                // A module Noah does not know is refused.
                Assert.Throws<ArgumentOutOfRangeException>(() => new NoahDatabaseFactory { ModuleId = 1 }.GetDatabase());
            }
            finally
            {
                SELDAVEX.Database.NoahDatabaseNext.NoahXConnection.Instance = before;
            }
        }

        [Fact]
        public void TheDatabaseProviderOpensTheBridgeTheArgumentsName()
        {
            InMemoryDatabase atlasHost = AtlasHost();
            atlasHost.SelectedPatient = new InMemoryPatient { Id = 7, FirstName = "Ann", LastName = "Lee" };
            var registry = new Prism.Unity.UnityContainerExtension(new Unity.UnityContainer());

            // The arguments include a switch and one value that contains both bridge names. The
            // existing comment below records which bridge wins.
            var atlas = new DatabaseProvider(new Bralera.Common.Services.ApplicationArgumentsService(new[] { "-pcmode", "/NoahAtlas" }),
                ObdeVex.Common.DatabaseProviders.ModuleType.Aud, null, registry, null);

            // "Atlas" wins over "Noah"; the application id is the audiometry module's.
            var atlasFactory = Assert.IsType<AtlasDatabaseFactory>(atlas.DatabaseFactory);
            Assert.Equal(Bralera.Common.Services.ModulesGuidProvider.AudiometryAppGuid, atlasFactory.AppGuid);
            Assert.Equal(DatabaseType.Atlas, atlas.Database.DatabaseType);
            // Opening the bridge registers the host as the common database interface and a patient
            // reader. Patient updates are asserted to resolve to null.
            Assert.Same(atlasHost, registry.Resolve(typeof(SELDAVEX.Common.DatabaseInterface.IDatabase)));
            Assert.IsType<Bralera.DataProvider.CommonDB.PatientReader>(registry.Resolve(typeof(Bralera.DataProvider.Abstract.IPatientReader)));
            Assert.Null(registry.Resolve(typeof(Bralera.DataProvider.Abstract.IPatientUpdater)));

            // Connection built with the id that the provider is expected to derive for the Tym
            // module, checked on the factory below.
            var noah = new InMemoryNoah(8781826);
            noah.SelectNewClient();
            SELDAVEX.Database.NoahDatabaseNext.INoahXModuleInterface before = SELDAVEX.Database.NoahDatabaseNext.NoahXConnection.Instance;
            try
            {
                SELDAVEX.Database.NoahDatabaseNext.NoahXConnection.Instance = noah;
                var noahProvider = new DatabaseProvider(new Bralera.Common.Services.ApplicationArgumentsService(new[] { "Noah" }),
                    ObdeVex.Common.DatabaseProviders.ModuleType.Tym, null, new Prism.Unity.UnityContainerExtension(new Unity.UnityContainer()), null);
                Assert.Equal(8781826, Assert.IsType<NoahDatabaseFactory>(noahProvider.DatabaseFactory).ModuleId);
                Assert.Equal(DatabaseType.NOAH, noahProvider.Database.DatabaseType);
            }
            finally
            {
                SELDAVEX.Database.NoahDatabaseNext.NoahXConnection.Instance = before;
            }

            // A bridge needs to know the module; a missing registry is refused before the arguments.
            Assert.Throws<Exception>(() => new DatabaseProvider(new Bralera.Common.Services.ApplicationArgumentsService(new[] { "Atlas" }),
                ObdeVex.Common.DatabaseProviders.ModuleType.All, null, registry, null));
            // With both the arguments and the registry null, the error names the registry, so the
            // registry is checked first.
            Assert.Equal("containerRegistry", Assert.Throws<ArgumentNullException>(() => new DatabaseProvider(null,
                ObdeVex.Common.DatabaseProviders.ModuleType.Aud, null, null, null)).ParamName);
        }

        [Fact]
        public void TheProgramOpensNoahOnTheNamedClientAndKeepsATestThere()
        {
            // Creates a selected client with a given name and installs the connection as the
            // static instance used by the bridge the provider opens below.
            var noah = new InMemoryNoah(8781825);
            InMemoryNoahClient client = noah.SelectNewClient();
            client.FirstName = "Ann";
            client.LastName = "Lee";
            SELDAVEX.Database.NoahDatabaseNext.NoahXConnection.Instance = noah;
            var registry = new Prism.Unity.UnityContainerExtension(new Unity.UnityContainer());

            // The provider registers session, test, creator and reader services in the registry.
            // The rest of the fact goes through those registrations only.
            var provider = new DatabaseProvider(new Bralera.Common.Services.ApplicationArgumentsService(new[] { "Noah" }),
                ObdeVex.Common.DatabaseProviders.ModuleType.Aud, null, registry, null);
            Assert.Equal(new[] { "Ann", "Lee" }, new[] { provider.Database.SelectedPatient.FirstName, provider.Database.SelectedPatient.LastName });

            ISession session = registry.Resolve<Bralera.DataProvider.Factories.ISessionFactory>().CreateNewSession();
            // Named as 009's saver names the module of a session on a host's database.
            session.ModuleId = new Guid(Bralera.Common.Services.ModulesGuidProvider.AudiometryModuleGuid);
            ITest test = registry.Resolve<Bralera.DataProvider.Factories.ITestFactory>().CreateNewTest();
            test.Data = new byte[] { 1, 2 };
            // Inserting the test with its session stores both under the selected client, so the
            // session reader finds exactly that one session.
            registry.Resolve<Bralera.DataProvider.Abstract.ITestCreator>().Insert(session, test);

            ISession stored = Assert.Single(registry.Resolve<Bralera.DataProvider.Abstract.ISessionReader>().Get(provider.Database.SelectedPatient));
            // Reading the tests of the stored session gives back the single test with the bytes
            // written before the insert.
            Assert.Equal(new byte[] { 1, 2 }, Assert.Single(registry.Resolve<Bralera.DataProvider.Abstract.ITestReader>().Get(stored)).Data);
        }

        [Fact]
        public void ACommentOnATestJustSavedOnAtlasIsStoredWithIt()
        {
            // The host's selected patient is set directly, so opening the bridge does not need the
            // picker.
            InMemoryDatabase host = AtlasHost();
            var ann = new InMemoryPatient { Id = 7, FirstName = "Ann", LastName = "Lee" };
            host.SelectedPatient = ann;
            var registry = new Prism.Unity.UnityContainerExtension(new Unity.UnityContainer());
            // Built only for its effect on the registry; the provider object itself is not kept.
            new DatabaseProvider(new Bralera.Common.Services.ApplicationArgumentsService(new[] { "Atlas" }),
                ObdeVex.Common.DatabaseProviders.ModuleType.Aud, null, registry, null);
            ISession session = registry.Resolve<Bralera.DataProvider.Factories.ISessionFactory>().CreateNewSession();
            ITest test = registry.Resolve<Bralera.DataProvider.Factories.ITestFactory>().CreateNewTest();
            test.Name = "AudTest";
            // Insert stores the session and its test under the selected patient on the host.
            registry.Resolve<Bralera.DataProvider.Abstract.ITestCreator>().Insert(session, test);

            // The comment section writes the comment into the session of the saved test.
            session.Description = "quiet room";
            // Updating the session after the insert changes the stored record. The test's name
            // stays as written.
            registry.Resolve<Bralera.DataProvider.Abstract.ISessionUpdater>().Update(session);

            // The host's patient holds exactly one session, carrying the updated description and
            // the single named test.
            SELDAVEX.Common.DatabaseInterface.ISession stored = Assert.Single(ann.Sessions);
            Assert.Equal("quiet room", stored.Description);
            Assert.Equal("AudTest", Assert.Single(stored.Tests).Name);
        }

        /// <summary>
        /// Selectors ask for a module through ChangeModule and follow the shown module through
        /// SelectModule, so a request alone is not asserted to change the selection.
        /// </summary>
        [Fact]
        public void AModuleSelectorAsksForItsModuleAndShowsTheModuleShown()
        {
            var aggregator = new EventAggregator();
            // Each selector gets its own presented-test service but shares the aggregator, which
            // carries both events between them.
            var tone = new ObdeVex.Modules.Audiometer.ViewModels.Modules.AudiometryToneSelectorViewModel(aggregator, new PresentedTestService());
            var speech = new ObdeVex.Modules.Audiometer.ViewModels.Modules.AudiometrySpeechSelectorViewModel(aggregator, new PresentedTestService());
            var asked = new List<ModuleType>();
            aggregator.GetEvent<ChangeModule>().Subscribe(asked.Add);

            // Tone is the module shown first.
            Assert.True(tone.IsSelected);
            Assert.False(speech.IsSelected);

            // Choosing speech publishes a single ChangeModule request for the speech module.
            speech.SelectCommand.Execute(null);
            Assert.Equal(ModuleType.AudiometrySpeech, Assert.Single(asked));

            // The module shown reports itself; each selector follows it.
            aggregator.GetEvent<SelectModule>().Publish(ModuleType.AudiometrySpeech);
            Assert.False(tone.IsSelected);
            Assert.True(speech.IsSelected);
        }

        /// <summary>
        /// Application id passed to the bridge factory in the facts that open a database directly.
        /// </summary>
        private static readonly string ModulesGuid = Bralera.Common.Services.ModulesGuidProvider.AudiometryAppGuid;

        /// <summary>
        /// Database provider that always returns the database it was built with. DatabaseFactory
        /// stays unset unless assigned.
        /// </summary>
        private class FixedDatabaseProvider : IDatabaseProvider
        {
            public FixedDatabaseProvider(Bralera.DataProvider.IDatabase database)
            {
                Database = database;
            }

            public IDatabaseFactory DatabaseFactory { get; set; }

            public Bralera.DataProvider.IDatabase Database { get; }
        }
    }
}
