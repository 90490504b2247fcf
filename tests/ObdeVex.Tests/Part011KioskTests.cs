/*
 * Tests for the kiosk services, run against a per-test temporary disk storage and one definition
 * service that every preset service reads and writes. The constructor loads the signed English
 * default definition, so each test starts from its preset settings; tests then change settings,
 * build staging tests from made-up frequency results or from a run on the shared rig, and load
 * them back into readings to check the pass/refer decision and the PHL. The mail tests wire the
 * real sending chain to a local SMTP server or a local mail web service. The unsent folder and the
 * archive directory live outside the temporary folder, so tests that write there delete those
 * files in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BeepMailApi;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using netDumbster.smtp;
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.TestRunner;
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Mailbox.Interfaces;
using ObdeVex.Mailbox.Mime;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Storage;
using ObdeVex.Modules.Common.Storage.Services;
using ObdeVex.Modules.Common.Tools;
using ObdeVex.Modules.Common.Tools.Security;
using ObdeVex.Modules.Kiosk;
using ObdeVex.Modules.Kiosk.Configuration;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.Services.Mailbox;
using ObdeVex.Modules.Kiosk.Services.Printing;
using ObdeVex.Modules.Kiosk.Services.PresetSettingsServices;
using ObdeVex.Modules.Kiosk.ViewModels.Settings;
using ObdeVex.Modules.KioskEditor.Services;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Prism.Unity;
using TeslaIntegration.Interfaces;
using Unity;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The kiosk module (011): its test results, pass/refer rule and PHL, preset settings, default
    /// definitions, PIN, result queue and result mail. The screens hold WPF types, which do not load
    /// under Mono; their logic underneath is run here. The device is the Tesla stand-in, the mail
    /// servers the BeepMail stand-in and netDumbster, all on 127.0.0.1.
    /// </summary>
    [Collection("File logger")]
    public class Part011KioskTests : IDisposable
    {
        /// <summary>The key the kiosk sends to the mail web service (BeepMailClientService).</summary>
        private const string BeepMailKey = "<BEEP_MAIL_API_KEY>";

        /// <summary>
        /// A fresh name for each test instance, since xUnit builds a new class instance per test,
        /// so parallel or repeated runs never share stored definitions, PDFs or queued results.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "kiosk-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Created in the constructor because it needs the folder field, which is only set once
        /// field initialisers have run.
        /// </summary>
        private readonly DiskStorageProvider storage;
        /// <summary>
        /// The one definition holder that every preset service in a test is given, so a value saved
        /// by one service is what the others and the result pipeline read.
        /// </summary>
        private readonly AppDescryptorService descryptorService = new AppDescryptorService();
        /// <summary>
        /// The loader knows only the audiogram parser, so staging data is turned back into an
        /// AudiometryTest through that parser alone.
        /// </summary>
        private readonly AmpliTestLoader loader = new AmpliTestLoader(new IAmpliTestParser[] { new AudiogramParser() });

        /// <summary>
        /// Every test starts with the English default presets wrapped in an otherwise empty
        /// definition.
        /// </summary>
        public Part011KioskTests()
        {
            storage = new DiskStorageProvider(folder);
            descryptorService.ApplicationDescryptor = Definition(DefaultPresets("English"));
        }

        /// <summary>
        /// Files are removed one by one rather than deleting the directory tree, which leaves the
        /// folders in place for the result queue's loop.
        /// </summary>
        public void Dispose()
        {
            // The storage folder stays: the result queue's background loop keeps reading its
            // PrintoutData folder.
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                // Deletes the test's PDFs, stored definitions and queued .pod files, across every
                // subfolder.
                File.Delete(file);
            }
            // MailLogFilePathProvider puts the mail log beside the storage folder.
            File.Delete(folder + "mailbox.log");
        }

        /// <summary>The module's JsonSerializerQueue, with the certificates RegisterTypes loads.</summary>
        private static JsonSerializerQueue SignedFiles()
        {
            // Each call builds a new container, so the serializer comes with exactly what the
            // module's RegisterTypes sets up and shares no state with other calls.
            var registry = new UnityContainerExtension(new UnityContainer());
            // RegisterTypes must run before Resolve; without it the container can't build a
            // JsonSerializerQueue with the module's certificates.
            new KioskPrismModule().RegisterTypes(registry);
            // The cast holds because the type asked for is the type returned.
            return (JsonSerializerQueue)registry.Resolve(typeof(JsonSerializerQueue));
        }

        private static SlideElement DefaultPresets(string language)
        {
            // The path is relative, so the Resources folder has to be copied next to the test
            // binaries, where the working directory points.
            using (FileStream kad = File.OpenRead(Path.Combine("Resources", "DefaultWorkflows", language + ".kad")))
            {
                // Verifies the file's signature and keeps only the preset settings; the views and
                // images in the file are dropped.
                return SignedFiles().DeserializeSignedData<ApplicationDescriptorSlideElement>(kad).PresetSettingsDescryptor;
            }
        }

        private static ApplicationDescryptor Definition(SlideElement presets)
        {
            // The view order and image data are empty but not null, so code that walks the
            // definition finds nothing to show rather than failing, and only the presets matter.
            return new ApplicationDescryptor
            {
                PresetSettingsDescryptor = presets,
                ViewsOrder = new List<SlideElement>(),
                ImageDescryptor = new ImagesDescryptor { ImageData = new Dictionary<string, string>() }
            };
        }

        /// <summary>
        /// A heard tone is recorded as a pass at the given level for one ear and frequency.
        /// </summary>
        private static FrequencyResult Heard(SpeakerSide side, int frequency, float level) => new FrequencyResult(Results.Pass, level, frequency, side);

        /// <summary>
        /// A tone that is not heard is recorded as a fail at 80 dB; the loaded reading is still
        /// expected to show a no-response at 60 dB, as the later assertions show.
        /// </summary>
        private static FrequencyResult NotHeard(SpeakerSide side, int frequency) => new FrequencyResult(Results.Fail, 80, frequency, side);

        /// <summary>
        /// Results are added in the order given, which matters where a frequency comes twice, as in
        /// a 1000 Hz retest.
        /// </summary>
        private static Result<TestResult, TestError> Finished(params FrequencyResult[] frequencyResults)
        {
            var testResult = new TestResult();
            foreach (FrequencyResult result in frequencyResults)
            {
                testResult.AddResult(result);
            }
            // Always reports success, so the staging builder treats these made-up results like a
            // finished run.
            return Result<TestResult, TestError>.Succeeded(testResult);
        }

        private KioskStagingTestProvider StagingTests(IAutoTestSettingService settings)
        {
            // Uses the shared rig's device service and a file logger, with the same loader that
            // later reads the staging data back.
            return new KioskStagingTestProvider(TeslaRig.Instance.DeviceService, new StagingTestBuilder(loader), loader, settings, new Logger("File"));
        }

        private AudiometryTest Load(StagingTest stagingTest)
        {
            // Fails the test at once if the staging data can't be parsed, instead of passing a
            // null test on to the assertions.
            Assert.True(loader.TryLoadTest(stagingTest.Data, out AudiometryTest test));
            return test;
        }

        private static string[] Readings(ReadingSet set)
        {
            // Only tone readings are kept, sorted by frequency and written as "frequency type dB",
            // so a whole ear can be compared as one array of strings; for example a no-response at
            // 2000 Hz comes out as "2000 ACNoResponse 60".
            return set.Readings.OfType<ToneReading>().OrderBy(r => r.Frequency).Select(r => r.Frequency + " " + r.ToneSpeechReadingType + " " + r.Db).ToArray();
        }

        private static string WriteFile(string path, string text)
        {
            // ASCII bytes with no byte order mark, so ReadAllText and the attachments read back
            // exactly the text given.
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(text));
            return path;
        }

        [Fact]
        public void TheModuleLoadsItsCertificateAndTheDefaultDefinitionsVerifyWithIt()
        {
            // One serializer checks all four definitions, which shows they are all signed for the
            // same certificate set.
            JsonSerializerQueue signedFiles = SignedFiles();
            var names = new List<string>();
            // Every shipped language must verify and keep the default pass count of four
            // frequencies.
            foreach (string language in new[] { "English", "French", "Portuguese", "Spanish" })
            {
                using (FileStream kad = File.OpenRead(Path.Combine("Resources", "DefaultWorkflows", language + ".kad")))
                {
                    ApplicationDescryptorDetails details = signedFiles.DeserializeSignedData<ApplicationDescryptorDetails>(kad);
                    names.Add(details.FriendlyName);
                    Assert.True(details.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestSimpleResultsPassCount, out int passCount));
                    Assert.Equal(4, passCount);
                }
            }
            // The friendly names come from the signed files in this order, so a file that failed
            // to verify would end the loop with a null dereference before this point.
            Assert.Equal(new[] { "English", "Français", "Português", "Español" }, names);

            // A definition changed after it was signed is refused.
            string signed = File.ReadAllText(Path.Combine("Resources", "DefaultWorkflows", "English.kad"));
            // Takes the text between the third and fourth double quote of the file, which the test
            // treats as the Base64 payload, and decodes it to JSON text.
            string data = Encoding.UTF8.GetString(Convert.FromBase64String(signed.Split('"')[3]));
            // Changes one preset value, re-encodes it and puts it back in the same place, so the
            // file differs only in its signed data while the old signature stays.
            string changed = signed.Replace(signed.Split('"')[3], Convert.ToBase64String(Encoding.UTF8.GetBytes(data.Replace("\"ResetTime\":\"60\"", "\"ResetTime\":\"0\""))));
            Assert.NotEqual(signed, changed);
            // A failed signature check gives null rather than an exception, which is what lets
            // callers fall back when a stored definition has been tampered with.
            Assert.Null(signedFiles.DeserializeSignedData<ApplicationDescryptorDetails>(new MemoryStream(Encoding.UTF8.GetBytes(changed))));
        }

        [Fact]
        public void PresetSettingsWrittenByTheServicesAreReadBackFromTheStoredDefinition()
        {
            // All five services wrap the same definition holder, so the round trip below tests
            // what they write into the definition, not what they keep in memory.
            var autoTest = new PresetAutoTestSettingsService(descryptorService);
            var mailbox = new PresetMailboxSettingsService(descryptorService);
            var kioskPrintout = new PresetKioskPintoutSettingsService(descryptorService, storage);
            var printout = new PresetPrintoutSettingsService(descryptorService);
            var app = new PresetAppSettingsService(descryptorService);

            // As the default definition holds them.
            Assert.Equal(new short[] { 500, 1000, 2000, 4000 }, autoTest.Frequencies.Where(f => f.IsPresented).Select(f => f.Frequency));
            // Only presented frequencies are checked; any that are not presented are left out of
            // the comparison.
            Assert.All(autoTest.Frequencies.Where(f => f.IsPresented), f => Assert.Equal(25, f.PassLevel));
            // Positive infinity means the default sets no noise limit, so room noise never stops a
            // test.
            Assert.Equal(double.PositiveInfinity, autoTest.AcceptableNoiseLimit);
            Assert.Equal(MailboxMode.Regular, mailbox.MailboxMode);
            Assert.Equal(MailAttachmentMode.Simple, kioskPrintout.Mode);
            Assert.True(kioskPrintout.KeepPdfUntilSent);
            Assert.Equal(60, app.ResetTime);

            // A single presented frequency replaces the whole default list, so after the reload
            // Assert.Single proves the old frequencies were not merged back in.
            autoTest.Frequencies = new[] { new FrequencySetting { Frequency = 1000, IsPresented = true, IsPassLevelEnabled = true, PassLevel = 30 } };
            autoTest.SimpleResultsPassCount = 1;
            autoTest.MaximumTestLevel = 70;
            autoTest.AcceptableNoiseLimit = 55;
            autoTest.SelectedEar = Ear.Right;
            autoTest.StepLevel = StepLevel.db10;
            // Each service's Save writes its values into the shared presets; a service not saved
            // would lose its changes at the reload below.
            autoTest.Save();
            mailbox.MailboxMode = MailboxMode.Advanced;
            mailbox.EmailAddress = "kiosk@clinic.example";
            mailbox.Password = "secret";
            mailbox.SmtpAddress = "smtp.clinic.example";
            mailbox.SmtpPort = 2525;
            mailbox.UseSSL = false;
            mailbox.AdditionalReceivers = new[] { "audiologist@clinic.example" };
            mailbox.Save();
            kioskPrintout.Mode = MailAttachmentMode.Custom;
            kioskPrintout.ResultsRetentionOption = ResultsRetentionOption.DontSave;
            kioskPrintout.EmailTitle = "Your hearing check";
            kioskPrintout.EmailBody = "<p>Your results</p>";
            kioskPrintout.UseCutomEmailContents = true;
            kioskPrintout.CalculatePhl = false;
            kioskPrintout.IsPassLevelsVisible = false;
            kioskPrintout.ShowAverageNoiseLevel = false;
            kioskPrintout.KeepPdfUntilSent = false;
            // The pass PDF is picked from a file in the test folder, and after the reload it must
            // still be readable through GetPassPdf with its name and content.
            kioskPrintout.SetEmailPassFile(WriteFile(Path.Combine(folder, "pass.pdf"), "%PDF-1.4 pass"));
            kioskPrintout.Save();
            printout.PrintoutHeaderText = "Hearing check, Main Street";
            printout.Save();
            app.PinInSettings = false;
            app.ResetTime = 120;
            app.Save();

            // Stored as the definitions store keeps a definition, and loaded again.
            var stored = new MemoryStream();
            // Signs and serializes only the presets, as a stored definition would be, so every
            // value must survive JSON and the signature check.
            SignedFiles().SignAndSerialize(new ApplicationDescriptorSlideElement { PresetSettingsDescryptor = descryptorService.ApplicationDescryptor.PresetSettingsDescryptor }, stored);
            stored.Position = 0;
            // Swaps in a new definition built from the reloaded presets; the services keep their
            // holder, so every read below comes from the deserialized copy.
            descryptorService.ApplicationDescryptor = Definition(SignedFiles().DeserializeSignedData<ApplicationDescriptorSlideElement>(stored).PresetSettingsDescryptor);

            FrequencySetting frequency = Assert.Single(autoTest.Frequencies);
            Assert.Equal((1000, true, true, 30), (frequency.Frequency, frequency.IsPresented, frequency.IsPassLevelEnabled, frequency.PassLevel));
            // Tuples let one assertion compare several settings and name the first value that
            // differs.
            Assert.Equal((1, 70, 55.0, Ear.Right, StepLevel.db10), (autoTest.SimpleResultsPassCount, autoTest.MaximumTestLevel, autoTest.AcceptableNoiseLimit, autoTest.SelectedEar, autoTest.StepLevel));
            Assert.Equal((MailboxMode.Advanced, "kiosk@clinic.example", "secret", "smtp.clinic.example", 2525, false),
                (mailbox.MailboxMode, mailbox.EmailAddress, mailbox.Password, mailbox.SmtpAddress, mailbox.SmtpPort, mailbox.UseSSL));
            Assert.Equal(new[] { "audiologist@clinic.example" }, mailbox.AdditionalReceivers);
            Assert.Equal((MailAttachmentMode.Custom, ResultsRetentionOption.DontSave, "Your hearing check", "<p>Your results</p>", true),
                (kioskPrintout.Mode, kioskPrintout.ResultsRetentionOption, kioskPrintout.EmailTitle, kioskPrintout.EmailBody, kioskPrintout.UseCutomEmailContents));
            Assert.Equal((false, false, false, false), (kioskPrintout.CalculatePhl, kioskPrintout.IsPassLevelsVisible, kioskPrintout.ShowAverageNoiseLevel, kioskPrintout.KeepPdfUntilSent));
            // Only the file name is kept under this property, not the full path it was chosen
            // from.
            Assert.Equal("pass.pdf", kioskPrintout.PassPdfName);
            Assert.Equal("%PDF-1.4 pass", File.ReadAllText(kioskPrintout.GetPassPdf().FullName));
            Assert.Equal("Hearing check, Main Street", printout.PrintoutHeaderText);
            // PinInPDF was never set, so it must keep the default of true even though
            // PinInSettings changed.
            Assert.Equal((false, true, 120), (app.PinInSettings, app.PinInPDF, app.ResetTime));
        }

        [Fact]
        public void APdfChosenForOneDefinitionIsNotSavedIntoTheNextOne()
        {
            // The pass PDF is chosen while the English definition is loaded and saved only after
            // the French one replaces it.
            var kioskPrintout = new PresetKioskPintoutSettingsService(descryptorService, storage);
            kioskPrintout.SetEmailPassFile(WriteFile(Path.Combine(folder, "pass.pdf"), "%PDF-1.4 pass"));
            descryptorService.ApplicationDescryptor = Definition(DefaultPresets("French"));
            kioskPrintout.Save();

            // The PDF picked for the earlier definition must not reach the new one, so the French
            // presets end up with no pass PDF.
            Assert.Null(kioskPrintout.GetPassPdf());
        }

        [Fact]
        public void APassAndAReferAreDecidedAndThePhlWorkedOutFromAFinishedTest()
        {
            // The default presets apply: 500, 1000, 2000 and 4000 Hz presented, a 25 dB pass level
            // and a pass count of four.
            var settings = new PresetAutoTestSettingsService(descryptorService);
            // The right ear hears everything up to 25 dB (1000 Hz once more on the retest, not
            // heard then); the left ear hears from 30 dB and not 2000 Hz at all.
            StagingTest stagingTest = StagingTests(settings).BuildStagingTest(Finished(
                Heard(SpeakerSide.Right, 500, 20), Heard(SpeakerSide.Right, 1000, 25), Heard(SpeakerSide.Right, 2000, 20),
                Heard(SpeakerSide.Right, 3000, 25), Heard(SpeakerSide.Right, 4000, 15), NotHeard(SpeakerSide.Right, 1000),
                Heard(SpeakerSide.Left, 500, 30), Heard(SpeakerSide.Left, 1000, 40), NotHeard(SpeakerSide.Left, 2000),
                Heard(SpeakerSide.Left, 3000, 45), Heard(SpeakerSide.Left, 4000, 50)), true);

            // The staging data goes back through the loader, so the assertions check what the
            // stored test holds, not the in-memory results.
            AudiometryTest test = Load(stagingTest);
            ReadingSet right = test.ReadingSets.First(s => s.ConductionType == ConductionType.Air && s.Ear == Ear.Right);
            ReadingSet left = test.ReadingSets.First(s => s.ConductionType == ConductionType.Air && s.Ear == Ear.Left);
            // The retest's not-heard 1000 Hz leaves the first heard 25 dB as the reading.
            Assert.Equal(new[] { "500 AC 20", "1000 AC 25", "2000 AC 20", "3000 AC 25", "4000 AC 15" }, Readings(right));
            // A frequency never heard is kept as a no-response reading at 60 dB, not dropped.
            Assert.Equal(new[] { "500 AC 30", "1000 AC 40", "2000 ACNoResponse 60", "3000 AC 45", "4000 AC 50" }, Readings(left));

            // Four frequencies at the pass level of 25 dB are needed.
            var calculator = new SimpleTestResultsCalculator(settings);
            // Right: 500 at 20, 1000 at 25, 2000 at 20 and 4000 at 15 are all at or below 25 dB,
            // four frequencies, which meets the count of four; 3000 Hz is not presented, so it
            // doesn't count.
            Assert.Equal(SimpleTestResult.Pass, calculator.CalculateSimpleTestResult(right));
            // Left: 30, 40, no response and 50 are all above 25 dB, zero of four, so it refers.
            Assert.Equal(SimpleTestResult.Refer, calculator.CalculateSimpleTestResult(left));

            // Without pass levels every heard frequency counts, a frequency not heard does not.
            settings.Frequencies = settings.Frequencies.Select(f => { f.IsPassLevelEnabled = false; return f; }).ToArray();
            Assert.Equal(SimpleTestResult.Pass, calculator.CalculateSimpleTestResult(right));
            // Left hears only 500, 1000 and 4000 among the presented frequencies, three of the
            // four needed, so it still refers; right hears all four and passes.
            Assert.Equal(SimpleTestResult.Refer, calculator.CalculateSimpleTestResult(left));

            // Right 22.5 dB (0%), left 43.75 dB (28.125%): (5 x 0 + 28.125) / 6.
            Assert.Equal(4.6875, new PhlCalculator().CalculatePhl(new[] { left, right }));
            // With one ear missing there is no PHL at all, rather than a value from one side.
            Assert.Null(new PhlCalculator().CalculatePhl(new[] { left, null }));
        }

        [Fact]
        public void AKioskTestRunOnTheDeviceStandInIsStoredAsAStagingTest()
        {
            TeslaRig rig = TeslaRig.Instance;
            // Starts at 30 dB, tests three frequencies with a 40 dB pass level and no 1000 Hz
            // retest, and needs two passing frequencies, so the run stays short and its results
            // are easy to check.
            var settings = new PresetAutoTestSettingsService(descryptorService)
            {
                TestStartingLevel = 30,
                MinimalThreshold = 0,
                Frequencies = new[] { 1000, 2000, 4000 }.Select(f => new FrequencySetting { Frequency = (short)f, IsPresented = true, IsPassLevelEnabled = true, PassLevel = 40 }).ToArray(),
                Retesting1kHz = false,
                PulseTone = false,
                SimpleResultsPassCount = 2
            };
            // The rig is a singleton shared with other tests, so every change made to its device
            // is undone in the finally block.
            IDevice device = rig.Device;
            var noise = new AverageVolumeLevelCalculator();
            // Each room-sound update adds the device's current noise levels, so the average covers
            // the whole run.
            Action roomSound = () => noise.AddReadings(device.NoiseLevels.Select(tone => tone.Level).ToArray());
            device.RoomSoundUpdated += roomSound;
            // The microphone is switched on so room-sound updates arrive while the test runs.
            device.SetMicEnable(true);
            Result<TestResult, TestError> results = Result<TestResult, TestError>.Succeeded(new TestResult());
            // The 20 ms delayer keeps the run short; the steps come from the provider with this
            // test's settings, bound to the device's first channel.
            AutomaticTestTools tools = new AutomaticTestProvider(settings, new DevicePatientResponseService(null), new FrequencyStepMonitor(), new AutoTestAcceptableNoiseLevelListener(), new ShortDelayer(20))
                .GetAutoTest(device, device.Channels[0]);
            try
            {
                // The runner walks the steps from the start step and replaces results through the
                // ref as they finish.
                new Runner().Run(tools.StartStep, ref results);
            }
            finally
            {
                // Unbinding and unsubscribing run even if the runner throws, so the singleton
                // device doesn't keep firing into this test's handlers.
                tools.UnbindFrequencySteps();
                device.SetMicEnable(false);
                device.RoomSoundUpdated -= roomSound;
            }

            // The test is marked complete only when the run succeeded, and it carries the room
            // noise averaged over the run.
            StagingTest stagingTest = StagingTests(settings).BuildStagingTest(results, results.IsSuccess, noise.GetAverage());

            Assert.True(stagingTest.IsTestComplete);
            AudiometryTest test = Load(stagingTest);
            // The serial number and calibration date must come from the device, showing the
            // staging test records which device ran it.
            Assert.Equal(4711, test.DeviceSettings.SerialNumber);
            Assert.Equal(device.GetCalibrationDate(), test.DeviceSettings.CalibrationDate);
            // A range, since the average depends on how many noise updates fell within the run.
            Assert.InRange(test.AverageNoise.Value, 25, 35);
            ReadingSet right = test.ReadingSets.Single(s => s.ConductionType == ConductionType.Air && s.Ear == Ear.Right);
            ReadingSet left = test.ReadingSets.Single(s => s.ConductionType == ConductionType.Air && s.Ear == Ear.Left);
            // Right: heard at 25 and 40 dB, not heard at 4000 Hz, stored as a no-response at 60
            // dB.
            Assert.Equal(new[] { "1000 AC 25", "2000 AC 40", "4000 ACNoResponse 60" }, Readings(right));
            Assert.Equal(new[] { "1000 AC 35", "2000 AC 50", "4000 ACNoResponse 60" }, Readings(left));
            var calculator = new SimpleTestResultsCalculator(settings);
            // Right has 1000 at 25 and 2000 at 40, both at or below 40 dB, two frequencies, which
            // meets the count of two; left has only 1000 at 35, one frequency, so it refers.
            Assert.Equal(SimpleTestResult.Pass, calculator.CalculateSimpleTestResult(right));
            Assert.Equal(SimpleTestResult.Refer, calculator.CalculateSimpleTestResult(left));
        }

        /// <summary>
        /// A mailbox that gives each attachment a Content-ID before MimeMailbox sends it: netDumbster
        /// reads it through System.Net.Mail, which under Mono drops the connection without one.
        /// </summary>
        private class ContentIdMailbox : IMailbox
        {
            /// <summary>
            /// The wrapped mailbox does all the real work; this class only edits attachments first.
            /// </summary>
            private readonly IMailbox mailbox;

            public ContentIdMailbox(IMailbox mailbox)
            {
                this.mailbox = mailbox;
            }

            /// <summary>
            /// Message building is passed straight through.
            /// </summary>
            public IMailboxMessageBuilder GetNewMessageBuilder() => mailbox.GetNewMessageBuilder();

            /// <summary>
            /// Each attachment gets a newly generated ID before the message is handed on, so no two
            /// share one.
            /// </summary>
            public Task<MimeMailboxMessageStatus> TrySendMessageAsync(MimeKit.MimeMessage message)
            {
                foreach (MimeKit.MimeEntity entity in message.Attachments)
                {
                    entity.ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId();
                }
                return mailbox.TrySendMessageAsync(message);
            }
        }

        /// <summary>
        /// The real sending chain: MimeMailbox reads the server and credentials from the mailbox
        /// settings and logs beside the storage folder, is wrapped so attachments get IDs, and
        /// feeds ResultsSendingService, which also holds the mail web service client; the mail
        /// tests show the mailbox mode picks which path a mail takes.
        /// </summary>
        private ResultsSendingService MailSending(IMailboxSettingsService mailboxSettings, IKioskPrintoutSettingsService printoutSettings)
        {
            var mailbox = new MimeMailbox(new MailboxSettingsFromAppSettingsProvider(mailboxSettings), new MailboxCredentialsFromAppSettingsProvider(mailboxSettings), new MailLogFilePathProvider(storage));
            var mailboxService = new MailboxService(new ContentIdMailbox(mailbox), new MailboxCredentialsFromAppSettingsProvider(mailboxSettings));
            return new ResultsSendingService(mailboxService, new Logger("File"), printoutSettings, mailboxSettings, new BeepMailClientService(mailboxSettings));
        }

        /// <summary>
        /// One calculator serves both the HTML report and the printout provider, so the PDF and the
        /// chosen pass or refer file follow the same rule.
        /// </summary>
        private KioskPdfRepository PdfRepository(PresetKioskPintoutSettingsService kioskPrintout, IAutoTestSettingService autoTest)
        {
            var calculator = new SimpleTestResultsCalculator(autoTest);
            var reports = new HtmlBasedPrintoutPdfProvider(new AudiogramParser(), new PresetPrintoutSettingsService(descryptorService), new PhlCalculator(), kioskPrintout, calculator, autoTest);
            // The second provider argument is null, so these tests only rely on the paths that
            // don't use it.
            return new KioskPdfRepository(new KioskPrintoutProvider(kioskPrintout, null, loader, calculator, reports), new CustomConfigurationManager(storage),
                new PdfSharpProtector(), new PresetAppSettingsService(descryptorService), new PdfFileStorage(new TeslaFileStorageSettingsFactory(), new StorageLimitChecker()), kioskPrintout);
        }

        /// <summary>Custom-mode mail settings with the pass and refer PDFs, kept as the retention option says.</summary>
        private PresetKioskPintoutSettingsService MailedPrintout(ResultsRetentionOption retention)
        {
            // Custom mode makes the patient's attachment one of the two chosen PDFs, pass or
            // refer, instead of a generated report.
            var kioskPrintout = new PresetKioskPintoutSettingsService(descryptorService, storage) { Mode = MailAttachmentMode.Custom, ResultsRetentionOption = retention };
            kioskPrintout.SetEmailPassFile(WriteFile(Path.Combine(folder, "pass.pdf"), "%PDF-1.4 you passed"));
            kioskPrintout.SetEmailReferFile(WriteFile(Path.Combine(folder, "refer.pdf"), "%PDF-1.4 see a professional"));
            // Saved into the shared definition so the queue and the PDF repository built later
            // read the same files and retention option.
            kioskPrintout.Save();
            return kioskPrintout;
        }

        /// <summary>
        /// The folder where an owner's report waits after a failed send; the tests write a report
        /// there to stand for one made earlier.
        /// </summary>
        private static string UnsentFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Bralera\Obdevex BEEP\Unsent");

        /// <summary>
        /// The directory the repository archives results into, taken from the same settings factory
        /// the repository uses.
        /// </summary>
        private static string StoredResult(string name) => Path.Combine(new TeslaFileStorageSettingsFactory().GetSettings().StorageDirectoryPath, name);

        [Fact]
        public async Task AStoredResultIsMailedToThePatientAndTheOwnerWhenTheQueueStartsAndTheOwnersReportArchived()
        {
            using (var beepMail = new BeepMailStandIn(BeepMailKey))
            {
                // Mail settings must be saved before the sending chain is built, because the chain
                // reads them from the definition.
                var autoTest = new PresetAutoTestSettingsService(descryptorService);
                var mailbox = new PresetMailboxSettingsService(descryptorService) { BeepMailApiUrl = beepMail.Url.AbsoluteUri, EmailAddress = "kiosk@clinic.example", AdditionalReceivers = new[] { "audiologist@clinic.example" } };
                mailbox.Save();
                // SaveAll makes the sent owner's report go to the archive, which the wait below
                // checks for.
                var kioskPrintout = MailedPrintout(ResultsRetentionOption.SaveAll);
                KioskStagingTestProvider stagingTests = StagingTests(autoTest);
                // Stores result snapshots as signed files in the storage folder and rebuilds them
                // with the staging tests provider.
                var data = new KioskPrintoutDataProvider(storage, SignedFiles(), stagingTests);

                // A session's snapshot, as PatientInformationService.QueueMessage takes it, kept until
                // sent (KeepPdfUntilSent): stored as a signed file.
                StagingTest passed = stagingTests.BuildStagingTest(Finished(new[] { 500, 1000, 2000, 4000 }.SelectMany(f => new[] { Heard(SpeakerSide.Left, f, 20), Heard(SpeakerSide.Right, f, 15) }).ToArray()), true);
                // The snapshot holds the form fields, marked by input name, and the questionnaire
                // answers.
                KioskPrintoutData session = data.GetPrintoutDataInstance(passed,
                    new[]
                    {
                        new DisplayNameAndValuePair { DisplayName = "Name", Value = "Ann", InputName = CustomInputs.NamePatientFormInput },
                        new DisplayNameAndValuePair { DisplayName = "Surname", Value = "Smith/Jones", InputName = CustomInputs.SurnamePatientFormInput },
                        // Typed with a space, which the check and the mail leave out.
                        new DisplayNameAndValuePair { DisplayName = "E-mail", Value = "ann.smith@patients.example ", InputName = CustomInputs.MailPatientFormInput }
                    },
                    new[] { new KeyValuePair<string, string>("Noisy places?", "Yes") });
                // Written to disk before the queue exists, so only the queue's start-up pass can
                // send it.
                await data.StorePrintoutDataInstance(session);
                // A stored snapshot is named by its session ID with the .pod extension under
                // PrintoutData.
                string stored = Path.Combine(folder, "PrintoutData", session.Id + ".pod");
                Assert.True(File.Exists(stored));
                // The owner's report as it was made before a failed send (it is made once).
                string timestamp = session.CreatedTime.ToString("yyyy-MM-dd-HH-mm-ss");
                Directory.CreateDirectory(UnsentFolder);
                // The slash in the surname becomes an underscore in both file names; since the
                // report already exists, the queue is expected to send this file rather than make
                // a new one, which the attachment assertions confirm.
                string ownerReport = WriteFile(Path.Combine(UnsentFolder, timestamp + "_Smith_Jones_" + session.Id + "_Owner.pdf"), "%PDF-1.4 owner's report");
                string archived = StoredResult(timestamp + "_Smith_Jones.pdf");
                try
                {
                    // Only the constructor is called: building the enqueuer starts the pass over
                    // stored snapshots.
                    new KioskPrintoutMessageEnqueuer(kioskPrintout, MailSending(mailbox, kioskPrintout), data, PdfRepository(kioskPrintout, autoTest));

                    // Waits up to a minute for three mails, the snapshot deleted, the report
                    // archived and the unsent copy removed; all must hold at once, since they are
                    // not done at the same moment.
                    Assert.True(SpinWait.SpinUntil(() => beepMail.Outbox.Count == 3 && !File.Exists(stored) && File.Exists(archived) && !File.Exists(ownerReport), 60000));
                    SentMail toPatient = beepMail.Outbox[0];
                    // Without custom contents the patient gets the default subject and body, the
                    // trailing space of the typed address is gone, and the attachment is the pass
                    // PDF.
                    Assert.Equal(("ann.smith@patients.example", "Audiometry examination results", "<b> Result in attachment!", "%PDF-1.4 you passed"),
                        (toPatient.To, toPatient.Subject, toPatient.Html, Encoding.ASCII.GetString(toPatient.Attachment)));
                    // The owner's mails go to the additional receiver first and then to the
                    // kiosk's own address.
                    Assert.Equal(new[] { "audiologist@clinic.example", "kiosk@clinic.example" }, beepMail.Outbox.Skip(1).Select(m => m.To));
                    Assert.All(beepMail.Outbox.Skip(1), m => Assert.Equal("%PDF-1.4 owner's report", Encoding.ASCII.GetString(m.Attachment)));
                    // The archive holds the owner's report itself, not a newly made one.
                    Assert.Equal("%PDF-1.4 owner's report", File.ReadAllText(archived));
                }
                finally
                {
                    File.Delete(ownerReport);
                    File.Delete(archived);
                }
            }
        }

        [Fact]
        public async Task AStoredResultWhoseOwnerMailFailsIsRetriedWithoutMailingThePatientAgain()
        {
            using (var beepMail = new BeepMailStandIn(BeepMailKey))
            {
                var autoTest = new PresetAutoTestSettingsService(descryptorService);
                // The mail web service refuses the additional receiver, so the owner mail fails.
                var mailbox = new PresetMailboxSettingsService(descryptorService) { BeepMailApiUrl = beepMail.Url.AbsoluteUri, EmailAddress = "kiosk@clinic.example", AdditionalReceivers = new[] { "not an address" } };
                mailbox.Save();
                // SaveUnsent keeps the report after the failed send, so the retry can use it
                // again.
                var kioskPrintout = MailedPrintout(ResultsRetentionOption.SaveUnsent);
                KioskStagingTestProvider stagingTests = StagingTests(autoTest);
                var data = new KioskPrintoutDataProvider(storage, SignedFiles(), stagingTests);
                StagingTest passed = stagingTests.BuildStagingTest(Finished(new[] { 500, 1000, 2000, 4000 }.SelectMany(f => new[] { Heard(SpeakerSide.Left, f, 20), Heard(SpeakerSide.Right, f, 15) }).ToArray()), true);
                KioskPrintoutData session = data.GetPrintoutDataInstance(passed,
                    new[]
                    {
                        new DisplayNameAndValuePair { DisplayName = "Surname", Value = "Smith", InputName = CustomInputs.SurnamePatientFormInput },
                        new DisplayNameAndValuePair { DisplayName = "E-mail", Value = "ann.smith@patients.example", InputName = CustomInputs.MailPatientFormInput }
                    },
                    new KeyValuePair<string, string>[0]);
                await data.StorePrintoutDataInstance(session);
                Directory.CreateDirectory(UnsentFolder);
                // An owner's report already waiting in the unsent folder, so the retry has a file
                // to send.
                string ownerReport = WriteFile(Path.Combine(UnsentFolder, session.CreatedTime.ToString("yyyy-MM-dd-HH-mm-ss") + "_Smith_" + session.Id + "_Owner.pdf"), "%PDF-1.4 owner's report");
                try
                {
                    // The first pass runs at once; the second is the retry of the owner mail.
                    new KioskPrintoutMessageEnqueuer(kioskPrintout, MailSending(mailbox, kioskPrintout), data, PdfRepository(kioskPrintout, autoTest)).EnqueueStoredPrintoutDataSending();

                    // Two owner mails to the kiosk address show a second attempt took place.
                    Assert.True(SpinWait.SpinUntil(() => beepMail.Outbox.Count(m => m.To == "kiosk@clinic.example") == 2, 60000));
                    // The patient mail succeeded the first time, so the retry must not send it
                    // again.
                    Assert.Single(beepMail.Outbox, m => m.To == "ann.smith@patients.example");
                }
                finally
                {
                    File.Delete(ownerReport);
                }
            }
        }

        [Fact]
        public void TheCustomPatientPdfIsTheReferOneWhenEitherEarRefers()
        {
            // Only the refer PDF's content is asserted, so the default frequencies and pass count
            // are enough.
            var autoTest = new PresetAutoTestSettingsService(descryptorService);
            var kioskPrintout = new PresetKioskPintoutSettingsService(descryptorService, storage) { Mode = MailAttachmentMode.Custom };
            kioskPrintout.SetEmailPassFile(WriteFile(Path.Combine(folder, "pass.pdf"), "%PDF-1.4 you passed"));
            kioskPrintout.SetEmailReferFile(WriteFile(Path.Combine(folder, "refer.pdf"), "%PDF-1.4 see a professional"));
            kioskPrintout.Save();
            // The left ear passes, the right hears nothing.
            StagingTest test = StagingTests(autoTest).BuildStagingTest(Finished(new[] { 500, 1000, 2000, 4000 }.SelectMany(f => new[] { Heard(SpeakerSide.Left, f, 20), NotHeard(SpeakerSide.Right, f) }).ToArray()), true);
            // Neither the second argument nor the report provider is used when a patient gets a
            // chosen PDF, so both can be null here.
            var provider = new KioskPrintoutProvider(kioskPrintout, null, loader, new SimpleTestResultsCalculator(autoTest), null);

            // With either ear referring, the refer PDF is returned instead of the pass one.
            FileInfo pdf = provider.GetPrintout(MailReceiver.Patient, new KioskPrintoutData(test, new DisplayNameAndValuePair[0], null, Guid.NewGuid(), DateTime.Now), null);
            Assert.Equal("%PDF-1.4 see a professional", File.ReadAllText(pdf.FullName));
        }

        [Fact]
        public void TheOwnersReportIsKeptOrDroppedAsTheRetentionOptionSays()
        {
            // The retention option is changed between calls on the same service, so each call
            // reads the option current at that moment.
            var kioskPrintout = new PresetKioskPintoutSettingsService(descryptorService, storage);
            KioskPdfRepository repository = PdfRepository(kioskPrintout, new PresetAutoTestSettingsService(descryptorService));
            // An empty staging test with only a surname and a fixed creation time, so the archive
            // file's name can be known in advance.
            var session = new KioskPrintoutData(new StagingTest(), new[] { new DisplayNameAndValuePair { Value = "Brown", InputName = CustomInputs.SurnamePatientFormInput } }, null, Guid.NewGuid(), new DateTime(2024, 3, 5, 16, 7, 8));
            string archived = StoredResult("2024-03-05-16-07-08_Brown.pdf");
            // Each report holds its own name, so the archive's content shows which one was kept.
            string Report(string name) => WriteFile(Path.Combine(folder, name), "%PDF-1.4 " + name);
            try
            {
                kioskPrintout.ResultsRetentionOption = ResultsRetentionOption.SaveUnsent;
                string unsent = Report("unsent.pdf"), sent = Report("sent.pdf");
                // SaveUnsent: a report that was not sent stays, one that was sent is deleted.
                repository.ApplyResultRetentionSetting(false, new FileInfo(unsent), session);
                repository.ApplyResultRetentionSetting(true, new FileInfo(sent), session);

                kioskPrintout.ResultsRetentionOption = ResultsRetentionOption.DontSave;
                string dropped = Report("dropped.pdf");
                // DontSave deletes the report whether or not it was sent.
                repository.ApplyResultRetentionSetting(false, new FileInfo(dropped), session);

                // Archived once under its time and surname; a second report of the same name is not.
                kioskPrintout.ResultsRetentionOption = ResultsRetentionOption.SaveAll;
                string first = Report("first.pdf"), second = Report("second.pdf");
                // SaveAll archives the first report; the second, with the same time and surname,
                // doesn't overwrite it, and both files are removed from where they were.
                repository.ApplyResultRetentionSetting(true, new FileInfo(first), session);
                repository.ApplyResultRetentionSetting(false, new FileInfo(second), session);

                // A wait rather than a direct check, so the deletions may happen after the calls
                // return.
                Assert.True(SpinWait.SpinUntil(() => !File.Exists(sent) && !File.Exists(dropped) && !File.Exists(first) && !File.Exists(second), 10000));
                Assert.True(File.Exists(unsent));
                // The archive still holds the first report, showing the second didn't replace it.
                Assert.Equal("%PDF-1.4 first.pdf", File.ReadAllText(archived));
            }
            finally
            {
                File.Delete(archived);
            }
        }

        [Fact]
        public async Task ResultMailsGoThroughTheOwnersSmtpServerOrTheMailWebService()
        {
            string report = WriteFile(Path.Combine(folder, "report.pdf"), "%PDF-1.4 results");
            // Custom contents are on, so patient mails take this subject and body; the owner mail
            // keeps the default subject.
            var kioskPrintout = new PresetKioskPintoutSettingsService(descryptorService, storage) { UseCutomEmailContents = true, EmailTitle = "Your hearing check", EmailBody = "<p>Dear patient</p>" };
            int smtpPort;
            // A local SMTP server on a random loopback port, so the test needs no fixed port or
            // outside server.
            using (SimpleSmtpServer smtp = netDumbster.smtp.Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build())
            {
                smtpPort = smtp.Configuration.Port;
                // Advanced mode sends through the owner's own SMTP account, here the local server
                // with no SSL.
                var mailbox = new PresetMailboxSettingsService(descryptorService)
                {
                    MailboxMode = MailboxMode.Advanced, SmtpAddress = "127.0.0.1", SmtpPort = smtp.Configuration.Port, UseSSL = false,
                    EmailAddress = "kiosk@clinic.example", Password = "secret", AdditionalReceivers = new[] { "audiologist@clinic.example" }
                };
                ResultsSendingService sending = MailSending(mailbox, kioskPrintout);

                // The owner mail carries the report under the given attachment name.
                Assert.True(await sending.TryToRequestMailToOwnerAsync(new FileInfo(report), "2024-03-05-16-07-08_Brown.pdf"));
                Assert.True(await sending.TryToRequestMailToPatientAsync("Brown Bob", "bob.brown@patients.example", new FileInfo(report)));
                // A missing report makes the send fail and reach no server, which is why only two
                // mails arrive.
                Assert.False(await sending.TryToRequestMailToOwnerAsync(new FileInfo(Path.Combine(folder, "missing.pdf")), "missing.pdf"));

                Assert.Equal(2, smtp.ReceivedEmailCount);
                // The owner mail is the one with two receivers, the additional one and the kiosk's
                // own address; the patient mail has one.
                SmtpMessage toOwner = smtp.ReceivedEmail.Single(m => m.ToAddresses.Length == 2), toPatient = smtp.ReceivedEmail.Single(m => m.ToAddresses.Length == 1);
                Assert.Equal("kiosk@clinic.example", toOwner.FromAddress.Address);
                Assert.Equal(new[] { "audiologist@clinic.example", "kiosk@clinic.example" }, toOwner.ToAddresses.Select(a => a.Address));
                Assert.Equal("Audiometry examination results", toOwner.Subject);
                Assert.Equal("bob.brown@patients.example", Assert.Single(toPatient.ToAddresses).Address);
                Assert.Equal("Your hearing check", toPatient.Subject);
                var attachments = new[] { toOwner, toPatient }.Select(m => MimeKit.MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(m.Data))).Attachments.OfType<MimeKit.MimePart>().Single()).ToArray();
                // The owner's attachment keeps the name passed in, while the patient's is always
                // named Results.pdf.
                Assert.Equal(new[] { "2024-03-05-16-07-08_Brown.pdf", "Results.pdf" }, attachments.Select(a => a.FileName));

                // The mailbox settings page verifies the owner's server by signing in to it.
                var page = new MailboxSettingsViewModel(mailbox, new MimeMailboxVerifier(), new BeepMailClientService(mailbox), null);
                page.VerifyCommand.Execute(null);
                // Besides verifying, the page saves the settings, which the second half of the
                // test relies on.
                Assert.True(SpinWait.SpinUntil(() => page.OwnerSettingsStatus == MailboxOwnerSettingsStatus.SettingsVerifiedAndSaved, 10000));
            }

            // The mail web service takes one request per receiver; one it refuses fails the send.
            using (var beepMail = new BeepMailStandIn(BeepMailKey))
            {
                // The page saved the SMTP account it verified.
                var mailbox = new PresetMailboxSettingsService(descryptorService);
                // A new service over the same definition reads what the page saved: Advanced mode
                // and the SMTP port.
                Assert.Equal((MailboxMode.Advanced, smtpPort), (mailbox.MailboxMode, mailbox.SmtpPort));
                // Regular mode sends through the mail web service instead of SMTP.
                mailbox.MailboxMode = MailboxMode.Regular;
                mailbox.BeepMailApiUrl = beepMail.Url.AbsoluteUri;
                ResultsSendingService sending = MailSending(mailbox, kioskPrintout);

                Assert.True(await sending.TryToRequestMailToPatientAsync("Brown Bob", "bob.brown@patients.example", new FileInfo(report)));
                // Custom contents apply on this path too: the patient gets the chosen subject and
                // HTML body.
                Assert.Equal(("Your hearing check", "<p>Dear patient</p>"), (beepMail.Outbox[0].Subject, beepMail.Outbox[0].Html));
                mailbox.AdditionalReceivers = new[] { "not an address" };
                // One refused receiver makes the whole owner send report failure.
                Assert.False(await sending.TryToRequestMailToOwnerAsync(new FileInfo(report), "report.pdf"));
                // The kiosk's own address is still sent its request, so one receiver failing
                // doesn't stop the others.
                Assert.Equal("kiosk@clinic.example", beepMail.Outbox.Last().To);
            }
        }

        [Fact]
        public void TheDefinitionsPinGuardsTheSettingsAndTheOwnersReport()
        {
            // The module's registrations plus this test's storage and definition, so the resolved
            // services work on the same files and presets as the test.
            var registry = new UnityContainerExtension(new UnityContainer());
            new KioskPrismModule().RegisterTypes(registry);
            registry.RegisterInstance(typeof(DiskStorageProvider), storage);
            registry.RegisterInstance(typeof(IAppDescryptorService), descryptorService);
            // Resolved through the container so the PIN services are built as the module wires
            // them.
            var pinUpdate = (PinUpdateService)registry.Resolve(typeof(PinUpdateService));
            var configuration = (ICustomConfigurationManager)registry.Resolve(typeof(ICustomConfigurationManager));

            // A definition's PIN goes to the configuration file, under the key the PIN checks read.
            descryptorService.ApplicationDescryptor.PresetSettingsDescryptor.SetPropertyValue(PresetSettingsNames.SettingsPIN, "2468");
            // PinUpdate copies the definition's PIN into the configuration file, where the PIN
            // checks read it.
            pinUpdate.PinUpdate();
            Assert.Equal("2468", configuration.GetSetting(CustomConfigurationSections.Pin, "SettingsPIN"));
            // A definition without one gets the default PIN.
            descryptorService.ApplicationDescryptor = Definition(DefaultPresets("French"));
            pinUpdate.PinUpdate();
            Assert.Equal("1234", configuration.GetSetting(CustomConfigurationSections.Pin, "SettingsPIN"));
            // The default PIN is also written back into the definition's properties, so the
            // definition and the configuration agree.
            Assert.Equal("1234", descryptorService.ApplicationDescryptor.PresetSettingsDescryptor.Properties["SettingsPIN"]);

            // The check in front of restoring the default definition.
            var pinChecked = new PinInSettingProvider();
            var answers = new List<bool>();
            // Each OK press raises the event with whether the PIN matched, so the list records the
            // answers in order.
            pinChecked.PinInSettingButtonPressed += answers.Add;
            var check = new PinExtendedSecureViewModel(pinChecked) { PinToCheck = "1234" };
            check.Pin = "4321";
            // A wrong PIN gives false, the right one then gives true.
            check.OkCommand.Execute(null);
            check.Pin = "1234";
            check.OkCommand.Execute(null);
            Assert.Equal(new[] { false, true }, answers);

            // The owner's report locked with the PIN.
            string report = Path.Combine(folder, "owner.pdf");
            // A one-page PDF made with PdfSharp, so the protection can be checked by opening it
            // again.
            using (var document = new PdfDocument())
            {
                document.AddPage();
                document.Save(report);
            }
            // The PIN read from the configuration becomes the user password, so only someone with
            // the settings PIN can open the owner's report.
            Assert.True(new PdfSharpProtector().TryToApplyProtectSettings(report, string.Empty, new ProtectPdfSettings { UserPassword = configuration.GetSetting(CustomConfigurationSections.Pin, "SettingsPIN") }));
            // Opening without a password must fail.
            Assert.ThrowsAny<Exception>(() => PdfReader.Open(report, PdfDocumentOpenMode.Import).Dispose());
            // The PIN opens it, and the page count shows the content survived the protection.
            using (PdfDocument opened = PdfReader.Open(report, "1234", PdfDocumentOpenMode.Import))
            {
                Assert.Equal(1, opened.PageCount);
            }
        }
    }
}
