/*
 * Tests the audiometer module's services and view models without running its WPF registration.
 * Settings stores are built by reflection over the module's user settings, and the parsers are
 * read from the IL of the module's RegisterTypes. View models are given small hand-made
 * collaborators: a recording notification manager and PC850 capture what the code shows or sends,
 * and in-memory databases supply the selected patient and examiner. The Tesla rig singleton
 * provides a device whose channel settings the tests read back. Static state (ALInterface fields,
 * an environment variable and the user settings) is set inside a test and restored in finally or
 * in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Bralera.DataProvider;
using Bralera.DataProvider.CommonDB;
using Bralera.Hardware.Audiometer;
using Bralera.Modules.Licensing.Providers;
using InMemoryCommonDatabase;
using Notification.Wpf;
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Common.TestRunner;
using ObdeVex.Common.Tools.Providers;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.Audiometry.Interfacing;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.Tests.Audiometer;
using ObdeVex.Modules.Audiometer.TonePlayer;
using ObdeVex.Modules.Audiometer.ViewModels;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Model;
using Prism.Events;
using TeslaIntegration.DeviceController;
using Xunit;
using Host = SELDAVEX.Common.DatabaseInterface;

namespace ObdeVex.Tests
{
    /// <summary>
    /// Part 009, the audiometer module. The module's settings are the program's user settings; each
    /// test that changes them reloads the saved ones.
    /// </summary>
    // The Tesla stand-in logs to the logging test's "File" logger; the module's settings are shared.
    [Collection("File logger")]
    public class Part009AudiometerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets a fresh
        /// aggregator. The services under test subscribe to SettingsSaveEvent and other events on
        /// it.
        /// </summary>
        private readonly IEventAggregator events = new EventAggregator();
        /// <summary>
        /// Collects every toast as "title: message" so that assertions can compare whole strings.
        /// </summary>
        private readonly RecordingNotificationManager toasts = new RecordingNotificationManager();

        /// <summary>
        /// Throws away any in-memory changes a test made to the shared user settings.
        /// </summary>
        public void Dispose()
        {
            ReloadSettings();
        }

        /// <summary>
        /// Overrides the full Show overload so that it records the toast instead of displaying it.
        /// The code under test reaches it through NotificationManagerWrapper.
        /// </summary>
        private class RecordingNotificationManager : NotificationManager
        {
            public readonly List<string> Shown = new List<string>();

            public override void Show(string title, string message, NotificationType type, string areaName,
                TimeSpan? expirationTime, Action onClick, Action onClose, Action leftButton, string leftButtonText,
                Action rightButton, string rightButtonText, NotificationTextTrimType trim, uint rowsCountWhenTrim,
                bool closeOnClick)
            {
                Shown.Add(title + ": " + message);
            }
        }

        /// <summary>
        /// A device whose calibration date the test sets; the provider hands it to every caller.
        /// </summary>
        private class CalibratedDevice : DeviceController
        {
            /// <summary>
            /// A public field, so a test can move the date after the device has already been handed
            /// out.
            /// </summary>
            public DateTime CalibrationDate;

            public override DateTime GetCalibrationDate() => CalibrationDate;
        }

        /// <summary>
        /// Reports itself available and returns the same device whatever id is asked for.
        /// </summary>
        private class OneDeviceProvider : DeviceControllerProvider
        {
            private readonly DeviceController device;

            public OneDeviceProvider(DeviceController device)
            {
                this.device = device;
            }

            public override bool IsDeviceControllerAvailable => true;

            public override DeviceController GetDeviceController(object id) => device;
        }

        /// <summary>
        /// A clock the test sets by hand. Now is default(DateTime) until the test sets it.
        /// </summary>
        private class FixedNow : DateTimeProvider
        {
            public DateTime Now;

            public override DateTime GetNow() => Now;
        }

        /// <summary>
        /// Hands the given database to code that asks an IDatabaseProvider. DatabaseFactory is left
        /// null.
        /// </summary>
        private class DatabaseProvider : IDatabaseProvider
        {
            public DatabaseProvider(IDatabase database)
            {
                Database = database;
            }

            public IDatabaseFactory DatabaseFactory { get; set; }

            public IDatabase Database { get; }
        }

        /// <summary>
        /// Records what the PC850 is sent and answers the status messages it is given.
        /// </summary>
        private class RecordingPC850 : PC850
        {
            /// <summary>
            /// Records each send as text: raw bytes joined with commas, a command as its number,
            /// and frequency, level and tone with the prefixes f, l and t.
            /// </summary>
            public readonly List<string> Sent = new List<string>();
            /// <summary>
            /// The test queues statuses here. GetEStatus dequeues one per call and returns null
            /// once the queue is empty.
            /// </summary>
            public readonly Queue<EStatus> Status = new Queue<EStatus>();

            /// <summary>
            /// The base is given null; the overrides below keep sends and status reads from
            /// reaching it.
            /// </summary>
            public RecordingPC850() : base(null)
            {
            }

            public override EStatus GetEStatus() => Status.Count == 0 ? null : Status.Dequeue();

            public override void SendBytes(byte[] bytes) => Sent.Add(string.Join(",", bytes));

            public override void SendCommand(byte command) => Sent.Add(command.ToString());

            public override void SetFrequency(uint frequency) => Sent.Add("f" + frequency);

            public override void SetLevel(double level) => Sent.Add("l" + level);

            public override void SetTone(bool on) => Sent.Add("t" + on);
        }

        /// <summary>
        /// The module's settings stores on the program's user settings, made by their constructors
        /// as the module's RegisterTypes makes them (RegisterTypes itself names WPF types, which do not
        /// load under Mono).
        /// </summary>
        private static T Store<T>()
        {
            // The generated Settings class is found by name in the module's assembly. Its static
            // Default instance is the one object that all stores share.
            Type settings = typeof(SettingsService).Assembly.GetType("ObdeVex.Modules.Audiometer.Properties.Settings");
            object instance = settings.GetProperty("Default").GetValue(null);
            // The store constructors are non-public, so CreateInstance asks for non-public
            // instance constructors and passes the settings object and a license provider. Each
            // call makes a new store over the same Default, so two stores see each other's values.
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { instance, new ObdeVexBasicLicenseProvider() }, null);
        }

        private static void ReloadSettings()
        {
            Type settings = typeof(SettingsService).Assembly.GetType("ObdeVex.Modules.Audiometer.Properties.Settings");
            var instance = (System.Configuration.ApplicationSettingsBase)settings.GetProperty("Default").GetValue(null);
            // Reload discards the in-memory values and reads the saved ones again.
            instance.Reload();
        }

        private static bool WaitUntil(Func<bool> condition)
        {
            // At most 200 checks, 25 ms apart, which is about five seconds. The final check after
            // the loop decides the result, so a condition that turns true late still counts.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(25);
            }
            return condition();
        }

        private static (InMemoryDatabase host, IDatabase database) PatientDatabase()
        {
            // Examiner 3, "Dr Who", and patient 7, Ann Lee, are preselected. The tests read them
            // back through the adapter's SelectedPatient and through the examiner name on staged
            // tests.
            var host = new InMemoryDatabase(Host.DatabaseType.SQLite)
            {
                SelectedExaminer = new InMemoryExaminer { Id = 3, Name = "Dr Who" },
                SelectedPatient = new InMemoryPatient { Id = 7, FirstName = "Ann", LastName = "Lee", Gender = Host.Gender.Female }
            };
            // The host is returned too; the tests work through the adapter.
            return (host, new CommonDBDatabaseAdapter(host));
        }

        private static string[] Sets(AudiometryTest test)
        {
            // Makes one string per reading set: ear and conduction type, a colon, then "
            // frequency/dB" for each tone reading. A left air set with 30 dB at 1000 Hz gives
            // "Left Air: 1000/30". Readings of other types are left out.
            return test.ReadingSets.Select(s => s.Ear + " " + s.ConductionType + ":" + string.Concat(s.Readings.OfType<ToneReading>()
                .Select(r => " " + r.Frequency + "/" + r.Db))).ToArray();
        }

        [Fact]
        public void ManualTonePlaybackReachesTheDeviceSetUpFromTheStoredWave()
        {
            // Channel 0 of the rig singleton reports its settings as text, which the checks below
            // compare.
            TeslaRig rig = TeslaRig.Instance;
            var settings = Store<SettingsService>();
            // The settings configurator prepares the manual channel from the stored tone settings,
            // which the first wait below checks.
            var provider = new DeviceControllerProvider(rig.DeviceService, new IDeviceControllerConfigurator[] { new SettingsDeviceControllerConfigurator(settings), new AutoTestDeviceConfigurator() });
            var cursor = new AudiogramCursorPositionService();
            var holders = new ReadingTypeHolderProvider(new ReadingTypeHolder(), new ReadingTypeHolder());
            // The player takes frequency and intensity from the cursor and the ear from the tone
            // reading-type holder.
            var player = new ManualTonePlayer(cursor, provider, settings, holders);
            holders.ToneReadingTypeHolder.SelectedEar = Ear.Right;

            // The manual channel is set up from the settings: a continuous sine.
            Assert.True(WaitUntil(() => rig.StandIn.GetChannelSetting(0, "stimuliType") == "PureTone"));
            Assert.Equal("Continous", rig.StandIn.GetChannelSetting(0, "toneSwitchType"));

            cursor.Frequency = 2000;
            cursor.Intensity = 45;
            // Turning the switch on should send 2000 Hz, 45 dB and the right speaker to channel 0.
            player.SetToneSwitch(true);

            Assert.True(WaitUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "On"));
            Assert.Equal("2000", rig.StandIn.GetChannelSetting(0, "frequency"));
            Assert.Equal("Right", rig.StandIn.GetChannelSetting(0, "speakerSide"));
            // The level comes back as text; it is parsed with the invariant culture so the
            // comparison with 45.0 does not depend on the thread's culture.
            Assert.Equal(45.0, double.Parse(rig.StandIn.GetChannelSetting(0, "outputLevel"), CultureInfo.InvariantCulture));
            // The cursor's IsPlayingSound flag follows the playing tone.
            Assert.True(WaitUntil(() => cursor.IsPlayingSound));

            // Stopping turns the switch off and sets the speaker side back to None.
            player.StopPlayingTone();
            Assert.True(WaitUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "Off"));
            Assert.Equal("None", rig.StandIn.GetChannelSetting(0, "speakerSide"));
        }

        [Fact]
        public void ChoosingBothEarsWithTheManualDeviceConnectedSaysNoToneCanPlayToBoth()
        {
            var holders = new ReadingTypeHolderProvider(new ReadingTypeHolder(), new ReadingTypeHolder());
            var ears = new UserChangedEarNotifier();
            // Built with the tone holder, a provider over the connected rig, the recording toasts
            // and the ear notifier. The test keeps no reference to it and checks only the toast
            // that choosing both ears leads to.
            new TonePlayingNotAvailableNotifier(holders, new DeviceControllerProvider(TeslaRig.Instance.DeviceService, new IDeviceControllerConfigurator[0]), new NotificationManagerWrapper(toasts), ears);
            // The screen's result view models hold WPF brushes, which do not load under Mono: its
            // choice of ear runs on a screen given only the tone reading-type holder and the notifier.
            var screen = (AudiometryViewModel)FormatterServices.GetUninitializedObject(typeof(AudiometryViewModel));
            // No constructor ran, so the finalizer is suppressed to keep it from running on the
            // half-built object.
            GC.SuppressFinalize(screen);
            // Only the two fields that SelectEar uses are filled, by reflection.
            typeof(AudiometryViewModel).GetField("toneReadingTypeHolder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, holders.ToneReadingTypeHolder);
            typeof(AudiometryViewModel).GetField("userChangedEarNotifier", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, ears);
            screen.ReadingTypeHolderVM = new ReadingTypeHolderViewModel(null, null);
            // Tone mode is on, so the choice of both ears applies to tone playback.
            screen.ToneSelected = true;

            // SelectEar is non-public, so it is invoked by reflection with Ear.Both.
            typeof(AudiometryViewModel).GetMethod("SelectEar", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(screen, new object[] { Ear.Both });

            Assert.Equal("ModelONE: Cannot play sound to both ears, please unselect one ear.", Assert.Single(toasts.Shown));
        }

        [Fact]
        public void ADeviceCalibratedAYearAgoOrMoreIsRefusedOnlyWhenTheSettingProhibitsIt()
        {
            var settings = Store<SettingsService>();
            settings.ProhibitNotCalibrated = true;
            // A calibration date exactly one year before today counts as not calibrated.
            var device = new CalibratedDevice { CalibrationDate = DateTime.Today.AddYears(-1) };
            // Given the shared aggregator, so the service receives SettingsSaveEvent.
            var service = new TestingProhibitedService(settings, new OneDeviceProvider(device), new NotificationManagerWrapper(toasts), events);

            // Refused while the setting prohibits it, and exactly one toast explains why.
            Assert.False(service.IsTestAllowed(true));
            Assert.Equal("Calibration services: Your device is not calibrated. Please contact Bralera.", Assert.Single(toasts.Shown));

            settings.ProhibitNotCalibrated = false;
            // The save event lets the service see the cleared setting, after which the same device
            // is allowed.
            events.GetEvent<SettingsSaveEvent>().Publish();
            Assert.True(service.IsTestAllowed(true));

            // One day short of a year, the device counts as calibrated even with the prohibition
            // back on. No notification manager is given for this check.
            device.CalibrationDate = DateTime.Today.AddYears(-1).AddDays(1);
            settings.ProhibitNotCalibrated = true;
            Assert.True(new TestingProhibitedService(settings, new OneDeviceProvider(device), null, events).IsTestAllowed());
        }

        [Fact]
        public void TheCalibrationReminderComesNineMonthsAfterTheDevicesCalibration()
        {
            TeslaRig rig = TeslaRig.Instance;
            var settings = Store<SettingsService>();
            // An old saved reminder date; the page below shows a date derived from the device's
            // calibration instead.
            settings.CalibrationReminderDate = new DateTime(2000, 1, 1);
            settings.ShowCalibrationReminder = true;
            DateTime calibrated = rig.Device.GetCalibrationDate();
            // Nine months after calibration, minus one day, plus 18 hours: six hours before the
            // reminder date.
            var now = new FixedNow { Now = calibrated.AddMonths(9).AddDays(-1).AddHours(18) };
            var reminder = new CalibrationReminderService(settings, now, events);

            // The page reads the rig's device through the provider to get its calibration date and
            // serial number.
            var page = new CalibrationSettingsViewModel(settings, events, new DeviceControllerProvider(rig.DeviceService, new IDeviceControllerConfigurator[0]), reminder);

            // The page shows calibration plus nine months, not the saved 2000-01-01.
            Assert.Equal(calibrated.AddMonths(9), page.CalibrationReminderDate);
            Assert.Equal(4711UL, page.SerialNumber);
            // After the page's settings are saved, the reminder must stay quiet six hours before
            // the date and be due eight hours after it.
            events.GetEvent<SettingsSaveEvent>().Publish();
            Assert.False(reminder.CheckShowingReminder());
            // Eight hours past the nine-month date, the reminder is due.
            now.Now = calibrated.AddMonths(9).AddHours(8);
            Assert.True(reminder.CheckShowingReminder());

            bool reloaded = false;
            events.GetEvent<ReloadSettingsRequired>().Subscribe(() => reloaded = true);
            // Disabling the reminder stops further reminders and asks for a settings reload
            // through ReloadSettingsRequired.
            reminder.DisableReminder();
            Assert.False(reminder.CheckShowingReminder());
            Assert.True(reloaded);
        }

        [Fact]
        public void SettingsAreSavedAndReadBackThroughTheModulesSettingsStores()
        {
            // The thread's culture is restored in finally, so later tests do not run with German
            // number formatting.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // A culture that writes decimal commas: the norms are stored the same way in any culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                SettingsService settings = Store<SettingsService>();
                // A fresh store shows the default PTA frequencies.
                Assert.Equal(new[] { 500, 1000, 2000 }, settings.PtaFrequencies);
                settings.IconsSet = IconSets.UK;
                settings.PtaFrequencies = new[] { 1000, 2000, 4000 };
                settings.PrintoutAudiobandsVisible = true;
                settings.PhoneNormSingleSyllabic = new NormCurvesCollection(new List<NormCurvesCollectionElement>
                {
                    new NormCurvesCollectionElement { Db = 10, Percent = 0 },
                    new NormCurvesCollectionElement { Db = 20.5, Percent = 50 }
                });
                // The auto-test store sits on the same Default settings object as the main store.
                var autoTest = Store<AutoTestSettingService>();
                autoTest.Frequencies = new[] { new FrequencySetting { Frequency = 4000, IsPresented = true } };
                autoTest.SelectedEar = Ear.Left;
                // Both stores save into the same user settings.
                autoTest.Save();
                settings.Save();

                // Reload drops in-memory values, so the checks below see only what was saved. They
                // run under the invariant culture, which shows that the stored norms do not depend
                // on the culture they were written in.
                ReloadSettings();
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                SettingsService reread = Store<SettingsService>();
                Assert.Equal(IconSets.UK, reread.IconsSet);
                Assert.Equal(new[] { 1000, 2000, 4000 }, reread.PtaFrequencies);
                Assert.True(reread.PrintoutAudiobandsVisible);
                // 20.5 survives being saved under de-DE and read under the invariant culture.
                Assert.Equal(new[] { "10/0", "20.5/50" }, reread.PhoneNormSingleSyllabic.Select(p => p.Db + "/" + p.Percent));
                var rereadAutoTest = Store<AutoTestSettingService>();
                Assert.Equal(4000, Assert.Single(rereadAutoTest.Frequencies).Frequency);
                Assert.Equal(Ear.Left, rereadAutoTest.SelectedEar);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                // The saved user settings go back to their defaults.
                Type type = typeof(SettingsService).Assembly.GetType("ObdeVex.Modules.Audiometer.Properties.Settings");
                var instance = (System.Configuration.ApplicationSettingsBase)type.GetProperty("Default").GetValue(null);
                instance.Reset();
            }
        }

        [Fact]
        public void APtaFrequencyPickedFromTheOfferedOnesJoinsTheListInOrder()
        {
            var page = new ToneSettingsViewModel(Store<SettingsService>(), events, null);
            // The view passes the item picked from AvailableFreqs.
            ICommand add = page.AddPtaFrequency;
            // The item the view would pass. The assertion below shows it is 750, which falls
            // between the defaults 500 and 1000.
            object picked = page.AvailableFreqs[3];

            Assert.True(add.CanExecute(picked));
            add.Execute(picked);
            // The defaults 500, 1000 and 2000 gain 750 in sorted order, in a list of nullable
            // ints.
            Assert.Equal(new int?[] { 500, 750, 1000, 2000 }, page.PtaFreqs);
        }

        [Fact]
        public void TheSpeechPageSavesItsNormsOnEverySave()
        {
            var settings = Store<SettingsService>();
            var page = new SpeechSettingsViewModel(settings, events);

            // Two inserts at the front, each followed by a save. Both must reach the settings, not
            // just the first.
            page.FFNormMultiSyllabic.Insert(0, new NormCurvesCollectionElement { Db = 30, Percent = 50 });
            events.GetEvent<SettingsSaveEvent>().Publish();
            page.FFNormMultiSyllabic.Insert(0, new NormCurvesCollectionElement { Db = 20, Percent = 10 });
            events.GetEvent<SettingsSaveEvent>().Publish();

            // 20/10 was inserted last, at index 0, so it comes first.
            Assert.Equal(new[] { "20/10", "30/50" }, settings.FFNormMultiSyllabic.Select(p => p.Db + "/" + p.Percent));
        }

        [Fact]
        public void IndicatorsComeFromATestsReadings()
        {
            // Both ears are air-conducted and unaided: the left at 40 dB and the right at 25 dB at
            // 500, 1000, 2000 and 3000 Hz.
            var left = new ToneReadingSetBuilder(Ear.Left, ConductionType.Air, AidedType.Unaided);
            var right = new ToneReadingSetBuilder(Ear.Right, ConductionType.Air, AidedType.Unaided);
            foreach (uint frequency in new uint[] { 500, 1000, 2000, 3000 })
            {
                left.HavingReading(ToneSpeechReadingType.AC, frequency, r => r.WithDecibels(40));
                right.HavingReading(ToneSpeechReadingType.AC, frequency, r => r.WithDecibels(25));
            }
            AudiometryTest test = new AudiometryTestBuilder().HavingReadingSet(left.Build()).HavingReadingSet(right.Build()).Build();

            // Left 40 dB: (40 - 25) x 1.5 = 22.5 %; right 0 %; both ears (5 x 0 + 22.5) / 6.
            Assert.Equal(3.75, new PhlCalculator().CalculatePhl(test.ReadingSets.Where(s => s.ConductionType == ConductionType.Air)));

            // Speech recognition 20 % at 30 dB and 70 % at 40 dB cross 50 % at 36 dB; equal points
            // next to each other make no segment.
            var speech = new[] { new SrtCalculationReading(30, 20), new SrtCalculationReading(30, 20), new SrtCalculationReading(40, 70) };
            // CalculateSrt returns a nullable value; its Value is compared to six decimal places.
            Assert.Equal(36, new SrtCalculator().CalculateSrt(speech).Value, 6);
            // A single point at exactly 50 % is its own threshold: 45 dB.
            Assert.Equal(45, new SrtCalculator().CalculateSrt(new[] { new SrtCalculationReading(45, 50) }));
            // Points at 20 % and 40 % never reach 50 %, so there is no threshold and the result is
            // null.
            Assert.Null(new SrtCalculator().CalculateSrt(new[] { new SrtCalculationReading(45, 20), new SrtCalculationReading(60, 40) }));
        }

        /// <summary>
        /// The test parsers that the module's RegisterTypes registers for Common's AmpliTestLoader, read
        /// from the method's calls: the method names WPF views, so it does not run under Mono.
        /// </summary>
        private static IAmpliTestParser[] RegisteredParsers()
        {
            // The public RegisterTypes method is only read here, never invoked.
            MethodInfo registerTypes = typeof(ObdeVex.Modules.Audiometer.AudiometerPrismModule).GetMethod("RegisterTypes");
            // The raw IL bytes of the method body.
            byte[] il = registerTypes.GetMethodBody().GetILAsByteArray();
            var parsers = new List<IAmpliTestParser>();
            // Every byte offset is tried, not only the starts of instructions. The bound i + 4 <
            // Length keeps the four token bytes after i inside the array.
            for (int i = 0; i + 4 < il.Length; i++)
            {
                // A byte of 0x28 is the call opcode, followed by a four-byte metadata token that
                // ResolveMethod turns into a method. Any other byte, or a token that fails to
                // resolve, leaves called null.
                MethodBase called = null;
                try
                {
                    // A call; its token fails to resolve where it names a WPF type.
                    called = il[i] == 0x28 ? registerTypes.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)) : null;
                }
                catch (Exception)
                {
                }
                // A generic registration whose first type argument is IAmpliTestParser names the
                // parser type as its second argument. That type is then created with its
                // parameterless constructor.
                if (called is MethodInfo method && method.IsGenericMethod && method.GetGenericArguments()[0] == typeof(IAmpliTestParser))
                {
                    parsers.Add((IAmpliTestParser)Activator.CreateInstance(method.GetGenericArguments()[1]));
                }
            }
            return parsers.ToArray();
        }

        [Fact]
        public void ASavedAudiogramStagesAsAudiometryThroughTheModulesParserAndTheSaverTakesIt()
        {
            var (host, database) = PatientDatabase();
            // The loader gets exactly the parsers the module registers.
            var loader = new AmpliTestLoader(RegisteredParsers());
            AudiometryTest audiogram = new AudiometryTestBuilder()
                .HavingReadingSet(new ToneReadingSetBuilder(Ear.Left, ConductionType.Air, AidedType.Unaided)
                    .HavingReading(ToneSpeechReadingType.AC, 1000, r => r.WithDecibels(30)).Build())
                .Build();

            // The serialized audiogram goes through the staging builder with the selected patient,
            // and the loader's parsers decide its test type.
            StagingTest staged = new StagingTestBuilder(loader).Build(new AudiogramParser().Serialize(audiogram), database.SelectedPatient);

            Assert.Equal(TestType.Audiometry, staged.TestType);
            // CanSave succeeds with the saver's other collaborators all null.
            Assert.True(new AudiometryTestSaver(loader, new DatabaseProvider(database), null, null, null, null, null).CanSave(staged));
        }

        /// <summary>
        /// The saver (AudiometryTestSaver) names the WPF printout serializer, so it does not load under
        /// Mono; the copy into an empty test and the marking of an edited test run here.
        /// </summary>
        [Fact]
        public void ResultsAreCopiedIntoAnEmptyTestOfTheSelectedPatient()
        {
            var (host, database) = PatientDatabase();
            var loader = new AmpliTestLoader(new IAmpliTestParser[] { new AudiogramParser() });
            // One builder serves both the source test and the empty test.
            var builder = new StagingTestBuilder(loader);
            // Marked as coming from an automatic test, so the test can check that the copy keeps
            // the target's source type and that an edit re-marks the source.
            AudiometryTest automatic = new AudiometryTestBuilder()
                .WithTestSourceType(TestSourceType.AutoTest)
                .HavingReadingSet(new ToneReadingSetBuilder(Ear.Left, ConductionType.Air, AidedType.Unaided)
                    .HavingReading(ToneSpeechReadingType.AC, 1000, r => r.WithDecibels(30)).Build())
                .Build();
            StagingTest source = builder.Build(new AudiogramParser().Serialize(automatic), database.SelectedPatient);

            // The empty test takes the examiner from the host database, is writable, and has
            // source type Temporary.
            StagingTest empty = new EmptyAudiometryTestProvider(builder, new DatabaseProvider(database), new SessionFactory()).GetEmptyTest(database.SelectedPatient);
            Assert.Equal(TestSourceType.Temporary, empty.TestSourceType);
            Assert.Equal("Dr Who", empty.Examiner.Name);
            Assert.False(empty.IsReadOnly);

            // empty is passed by ref; afterwards its Data parses to the source's reading sets.
            Assert.True(new ReadingSetsCopyService(new AudiogramParser()).TryCopyTestResults(source, ref empty));
            Assert.True(new AudiogramParser().TryParse(empty.Data, out AudiometryTest copied));
            // The copy keeps the empty test's Temporary source type rather than AutoTest.
            Assert.Equal(TestSourceType.Temporary, copied.TestSourceType);
            Assert.Equal(new[] { "Left Air: 1000/30" }, Sets(copied));

            // Rewrites the source's data with the new source type and leaves its reading sets as
            // they were.
            new AudiometryTestCopyService(new AudiogramParser(), new ReadingSetsCopyService(new AudiogramParser())).ModifyTestSourceType(source, TestSourceType.AutoTest_Edited);
            Assert.True(new AudiogramParser().TryParse(source.Data, out AudiometryTest edited));
            Assert.Equal(TestSourceType.AutoTest_Edited, edited.TestSourceType);
            Assert.Equal(new[] { "Left Air: 1000/30" }, Sets(edited));
        }

        [Fact]
        public void ADownloadFromThe270BecomesTheMainTestOfTheSelectedPatient()
        {
            var (host, database) = PatientDatabase();
            var presented = new PresentedTestService();
            var loader = new AmpliTestLoader(new IAmpliTestParser[] { new AudiogramParser() });
            // The 270 import reads the static ALInterface memory and device settings set below,
            // and the popup stages the result for the selected patient.
            var popup = new DownloadAudiogramDataViewModel(new AudiometryTestFromDeviceService(new ImportFrom270()), new DatabaseProvider(database),
                events, new AudiogramParser(), presented, new StagingTestBuilder(loader), new Logger("File"), new SessionFactory(), new NotificationManagerWrapper(toasts));
            // 2 + 22 x 3 + 48 = 116 bytes of memory, every byte 60 until changed.
            byte[] memory = Enumerable.Repeat((byte)60, 2 + 22 * 3 + 48).ToArray();
            memory[2 + 4 * 2] = 10;                 // air, 1000 Hz left: 15 dB
            // These static fields are cleared in finally, so other tests see no device.
            ALInterface.DeviceSettings = new byte[] { 0, 0x30, 0x39, 0x02, 0x25, 6, 0x08, 0x85 };
            ALInterface.Memory = memory;
            try
            {
                StagingTest published = null;
                // Captures the test published on the event, to check that the same object becomes
                // the main test.
                events.GetEvent<NewDownloadedStagingTestCreated>().Subscribe(t => published = t);
                // DoWork completes later, so the test waits until MainTest is set.
                popup.DoWork.Execute(null);
                Assert.True(WaitUntil(() => presented.MainTest != null));

                Assert.Same(published, presented.MainTest);
                Assert.Equal("Ann", presented.MainTest.Patient.FirstName);
                Assert.True(new AudiogramParser().TryParse(presented.MainTest.Data, out AudiometryTest test));
                Assert.Equal(TestSourceType.Download, test.TestSourceType);
                Assert.Equal("Left Air: 1000/15", Sets(test)[0]);

                // With no audiometer a warning is shown and nothing is staged.
                ALInterface.Memory = null;
                // With memory null, the second run must show one warning toast and leave the
                // earlier main test in place.
                popup.DoWork.Execute(null);
                Assert.True(WaitUntil(() => toasts.Shown.Count == 1));
                Assert.Same(published, presented.MainTest);
            }
            finally
            {
                ALInterface.DeviceSettings = null;
                ALInterface.Memory = null;
            }
        }

        /// <summary>
        /// A device service whose download fails, as on a USB fault.
        /// </summary>
        private class FailingDownload : IAudiometryTestFromDeviceService
        {
            /// <summary>
            /// Task.Yield makes the method return to its caller first, so the task faults
            /// afterwards instead of already being faulted when returned.
            /// </summary>
            public async Task<(ImportResult result, string productName, AudiometryTest test)> TryGetDownloadResultsAsAudiometryTest()
            {
                await Task.Yield();
                throw new IOException("The USB link failed.");
            }
        }

        [Fact]
        public void AFailedDownloadClosesThePopup()
        {
            var (host, database) = PatientDatabase();
            var popup = new DownloadAudiogramDataViewModel(new FailingDownload(), new DatabaseProvider(database), events, new AudiogramParser(),
                new PresentedTestService(), new StagingTestBuilder(new AmpliTestLoader(new IAmpliTestParser[] { new AudiogramParser() })),
                new Logger("File"), new SessionFactory(), new NotificationManagerWrapper(toasts));
            bool closed = false;
            // The failure must still raise PopupClosing.
            popup.PopupClosing += (s, e) => closed = true;

            popup.DoWork.Execute(null);

            Assert.True(WaitUntil(() => closed));
            // The in-progress flag is cleared after the failure.
            Assert.False(popup.DownloadInProgress);
        }

        [Fact]
        public void TheLoadItTestBecomesTheMainTest()
        {
            // A 269-byte result: the ushort 4321 at offset 2, an ASCII date at offset 5, and from
            // offset 65 six blocks of eleven shorts, 22 bytes per block.
            byte[] data = new byte[269];
            BitConverter.GetBytes((ushort)4321).CopyTo(data, 2);
            Encoding.ASCII.GetBytes("3/2/2021").CopyTo(data, 5);
            for (int block = 0; block < 6; block++)
            {
                for (int f = 0; f < 11; f++)
                {
                    // Every value starts at -20, and only one is changed below.
                    BitConverter.GetBytes((short)-20).CopyTo(data, 65 + block * 22 + f * 2);
                }
            }
            // 65 + 4 x 2 = 73, the fifth value of block 0, which is set to 35.
            BitConverter.GetBytes((short)35).CopyTo(data, 65 + 4 * 2);          // left air, 1000 Hz
            string result = Path.GetTempFileName();
            File.WriteAllBytes(result, data);
            // The result file's path is passed through this environment variable; the variable and
            // the file are both cleared in finally.
            Environment.SetEnvironmentVariable("LOADIT_STANDIN_RESULT", result);
            try
            {
                var (host, database) = PatientDatabase();
                var presented = new PresentedTestService();
                // A new GUID folder keeps each run's storage separate.
                var runner = new ExternalAutoTestRunner(new DiskStorageProvider(Path.Combine("Bralera Ltd", "ObdeVex tests", Guid.NewGuid().ToString("N"))));
                var popup = new RunLoadItsAutoTestViewModel(runner, new SessionFactory(), new StagingTestBuilder(new AmpliTestLoader(new IAmpliTestParser[] { new AudiogramParser() })),
                    new AudiogramParser(), new DatabaseProvider(database), events, presented);
                bool closed = false;
                popup.PopupClosing += (s, e) => closed = true;

                // The run ends with the popup closing; the main test is then read from
                // PresentedTestService.
                popup.DoWork.Execute(null);

                Assert.True(WaitUntil(() => closed));
                Assert.True(new AudiogramParser().TryParse(presented.MainTest.Data, out AudiometryTest test));
                // The loaded result is typed as a Bekesy test.
                Assert.Equal(AudiogramTestType.Bekesy, test.TestType);
                Assert.Contains("Left Air: 1000/35", Sets(test));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LOADIT_STANDIN_RESULT", null);
                File.Delete(result);
            }
        }

        [Fact]
        public void TheBuiltInAutomaticTestRunsOnTheModulesAutoTestSettings()
        {
            TeslaRig rig = TeslaRig.Instance;
            // A new store over the shared user settings; Dispose reloads the saved values
            // afterwards.
            IAutoTestSettingService settings = Store<AutoTestSettingService>();
            settings.SelectedEar = Ear.Right;
            settings.Retesting1kHz = false;
            settings.StepLevel = StepLevel.db5;
            settings.WHTestMethod = WHTestMethod.TwoOfThree;
            settings.TestStartingLevel = 30;
            settings.MinimalThreshold = -10;
            settings.MaximumTestLevel = 80;
            // With an infinite noise limit, no noise reading can stop the run.
            settings.AcceptableNoiseLimit = double.PositiveInfinity;
            settings.Reversals = 3;
            settings.PeaksAndValleys = 0;
            // Keeps the stored list of frequencies but presents only 1000 Hz, so exactly one
            // result is expected.
            settings.Frequencies = settings.Frequencies.Select(f => new FrequencySetting { Frequency = f.Frequency, IsPresented = f.Frequency == 1000 }).ToArray();
            // The patient response service is given null.
            var provider = new AutomaticTestProvider(settings, new DevicePatientResponseService(null), new FrequencyStepMonitor(), new AutoTestAcceptableNoiseLevelListener(), new ShortDelayer(10));
            // Bound to the rig's device and its first channel.
            AutomaticTestTools tools = provider.GetAutoTest(rig.Device, rig.Device.Channels[0]);

            // Starts as a success holding an empty TestResult; Run updates it through ref.
            Result<TestResult, TestError> results = Result<TestResult, TestError>.Succeeded(new TestResult());
            try
            {
                new Runner().Run(tools.StartStep, ref results);
            }
            finally
            {
                // Unbinds the frequency steps even if the run throws.
                tools.UnbindFrequencySteps();
            }

            // The simulated patient hears 1000 Hz on the right from 25 dB.
            FrequencyResult threshold = Assert.Single(results.Success.Results);
            // The four fields are compared as one array, so a mismatch shows all of them together.
            Assert.Equal(new object[] { TeslaIntegration.Interfaces.SpeakerSide.Right, 1000, Results.Pass, 25f },
                new object[] { threshold.SpeakerSide, threshold.Frequency, threshold.Result, threshold.SoundLevel });
        }

        [Fact]
        public void AnAutomaticTestThatFailsOnTheDeviceShowsWhyAndCanRunAgain()
        {
            IAutoTestSettingService settings = Store<AutoTestSettingService>();
            // Only the settings, the aggregator, a progress watcher and a provider of a device
            // without channels are given; every other argument is null.
            var viewModel = new AutoTestViewModel(null, null, null, null, null, events, null, new TestProgressWatcher(settings, new FrequencyStepMonitor()),
                new OneDeviceProvider(new CalibratedDevice()), null, settings, null, null, null);

            // The controller has no channels yet, so the run fails on its first device call.
            viewModel.StartTestCommand.Execute(null);

            // The run must end by itself, leave a non-empty reason in TestResult, and enable the
            // run command again.
            Assert.True(WaitUntil(() => !viewModel.IsAutoTestStarted));
            Assert.NotEmpty(viewModel.TestResult);
            Assert.True(viewModel.IsRunTestEnabled);
        }

        [Fact]
        public void APC850ComputerTestSendsItsOptionsAndRecordsTheThresholdsItReports()
        {
            var device = new RecordingPC850();
            // The recorder is set directly into the controller's pc850 field.
            var controller = new PC850Controller { pc850 = device };
            // Right ear only, with familiarization, a pause on a bad frequency and a start level
            // of 40, at 125 and 250 Hz.
            var request = new ComputerTestRequest { Ears = Ear.Right, Familiarize = true, ActionOnFail = BadFrequencyAction.Pause, StartLevel = 40 };
            request.Frequencies.Add(125);
            request.Frequencies.Add(250);
            TestCompletionStatus? completion = null;
            // Records the completion status the controller reports.
            controller.TestHasCompleted += (c, status) => completion = status;

            controller.StartComputerTest(request);

            // 1500 and 8000 Hz missing (4 | 8), two levels to match (16), repeat (32); 125 and 250 Hz
            // with the start level two steps up: 1 | 2 | 2 << 2.
            Assert.Equal(new[] { "255,0,62,60", "255,0,118,11", "25", "32", "70" }, device.Sent);

            // Three statuses, one for each GetEStatus call below: a frequency message, then two
            // short messages, after which the test counts as completed.
            device.Status.Enqueue(new EFreqMessage());
            device.Status.Enqueue(new EShortMessage(8));
            device.Status.Enqueue(new EShortMessage(3));
            for (int i = 0; i < 3; i++)
            {
                controller.GetEStatus();
            }

            Assert.Equal(TestCompletionStatus.CompletedOk, completion);
            Assert.False(controller.IsRunningATest);
            // The response is recorded at the controller's frequency and level, for the request's ear.
            Assert.Equal(new[] { "Right Air: 1000/20" }, Sets(controller.CurrentTest));
        }

        [Fact]
        public void TheAutoTestControllerWaitingForItsChannelsRetriesOnceOnEachConnectionChange()
        {
            var controller = new CalibratedDevice();
            // Setup prepares the controller, leaving one handler on IsConnectedChanged.
            new AutoTestDeviceConfigurator().Setup(controller);

            for (int i = 0; i < 3; i++)
            {
                // Invoking the delegate directly stands in for three connection changes; handling
                // them must not add further copies of the handler.
                controller.IsConnectedChanged();
            }

            // Still exactly one handler after three changes.
            Assert.Single(controller.IsConnectedChanged.GetInvocationList());
        }

        [Fact]
        public void TheLoudSoundMessageIsHiddenWhenTheNotificationIsTurnedOff()
        {
            var settings = Store<SettingsService>();
            settings.ShowExtendedRangeNotification = true;
            var cursor = new AudiogramCursorPositionService();
            // The service listens to the rig's connection notifier, the cursor, the settings and
            // the save event.
            var service = new LoudSoundMessageService(new TeslaIntegration.Connection.DeviceIsConnectedChangedNotifier(TeslaRig.Instance.DeviceService), cursor, settings, events);
            bool shown = false;
            service.ShowMessageChanged += show => shown = show;

            // 100 dB on the cursor raises the message while the notification setting is on.
            cursor.Intensity = 100;
            Assert.True(shown);

            settings.ShowExtendedRangeNotification = false;
            // After the save event, the service applies the new setting and hides the message.
            events.GetEvent<SettingsSaveEvent>().Publish();
            Assert.False(shown);
        }
    }
}
