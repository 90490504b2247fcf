/*
 * Turns the current test device state and automated test results into a StagingTest. An
 * AudiometryTestBuilder is filled with the current date and average noise, with device details
 * when a device is connected, and with left and right air-conduction reading sets when there are
 * results. The built audiometry test is then serialised by ampliTestLoader and those bytes are
 * passed to stagingTestBuilder. The caller's completion flag is set on the output afterwards.
 */
using TeslaIntegration.Connection;
using TeslaIntegration.Interfaces;
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.TestRunner;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Common.Model;
using System;
using System.Linq;
using Bralera.Common.Logging;
using ObdeVex.Domain;
using TestResult = ObdeVex.AutoTestTools.TestResult;

namespace ObdeVex.Modules.Kiosk.Services
{
    /// <summary>
    /// Provides logic to generate StagingTest objects based on <see cref="TestDeviceService"/> state.
    /// </summary>
    public class KioskStagingTestProvider
    {
        private readonly TestDeviceService testDeviceService;
        private readonly StagingTestBuilder stagingTestBuilder;
        private readonly AmpliTestLoader ampliTestLoader;
        private readonly IAutoTestSettingService autoTestSettingService;
        private readonly ILogger logger;

        public KioskStagingTestProvider(TestDeviceService testDeviceService, StagingTestBuilder stagingTestBuilder, AmpliTestLoader ampliTestLoader, IAutoTestSettingService autoTestSettingService, ILogger logger)
        {
            this.testDeviceService = testDeviceService;
            this.stagingTestBuilder = stagingTestBuilder;
            this.ampliTestLoader = ampliTestLoader;
            this.autoTestSettingService = autoTestSettingService;
            this.logger = logger;
        }

        /// <summary>
        /// Every argument may be omitted; with none, no reading sets are added and IsTestComplete
        /// is false.
        /// </summary>
        public StagingTest BuildStagingTest(Result<TestResult, TestError> results = null, bool testCompleted = false, double? averageNoise = null)
        {
            var audiometryTestBuilder = new AudiometryTestBuilder()
                                          .WithDateOfTest(DateTime.Now)
                                          .WithAverageNoise(averageNoise);

            var device = testDeviceService.GetDevice();
            // A missing or disconnected device leaves the test without device settings.
            if (device != null && device.IsConnected)
            {
                FillAudiometryTestBuilderWithDeviceInfo(audiometryTestBuilder, device);
            }

            // ObdeVex's Audiometry module will not understand an emoty results with no sets.
            if (results?.Success?.Results?.Any() == true)
            {
                FillAudiometryTestBuilderWithResults(audiometryTestBuilder, results);
            }

            var output = BuildStagingTestFromAudiometryTestBuilder(audiometryTestBuilder);
            output.IsTestComplete = testCompleted;

            return output;
        }

        /// <summary>
        /// Calibration date, product name and serial number are read from the device each time a
        /// staging test is built.
        /// </summary>
        private void FillAudiometryTestBuilderWithDeviceInfo(AudiometryTestBuilder audiometryTestBuilder, IDevice teslaDevice)
        {
            audiometryTestBuilder.HavingDeviceSettingsFromCustomData(conf =>
            {
                conf.WithCalibrationDate(teslaDevice.GetCalibrationDate())
                  .WithProductName(teslaDevice.ProductName)
                  .WithSerialNumber((int)teslaDevice.GetSerialNo());
            });
        }

        /// <summary>
        /// Logs the reading set count of the built test at debug level.
        /// </summary>
        private void LogTestBuilidng(ObdeVex.Model.Audiometry.AudiometryTest audiometryTest)
        {
            logger.Logformat(Bralera.Common.Logging.LogType.Debug, "Building test. Reading sets count: {0}", audiometryTest.ReadingSets.Count());
        }

        private StagingTest BuildStagingTestFromAudiometryTestBuilder(AudiometryTestBuilder audiometryTestBuilder)
        {
            var audiometryTest = audiometryTestBuilder.Build();
            // The staging test is built from the serialised bytes of the audiometry test, not from
            // the object itself.
            var stagingTest = stagingTestBuilder.Build(ampliTestLoader.ToByteArray(audiometryTest));
            LogTestBuilidng(audiometryTest);

            return stagingTest;
        }

        private void FillAudiometryTestBuilderWithResults(AudiometryTestBuilder audiometryTestBuilder, Result<TestResult, TestError> results)
        {
            // Both ears are recorded as air conduction (the kiosk plays through headphones) and
            // unaided for every result.
            var leftBuilder = new ToneReadingSetBuilder(Ear.Left, ConductionType.Air, AidedType.Unaided);
            var rightBuilder = new ToneReadingSetBuilder(Ear.Right, ConductionType.Air, AidedType.Unaided);

            // Passes are grouped by frequency, and the last pass in result order supplies the
            // level; for example, left 1000 Hz passes at 40 and then 30 dB give one AC reading of
            // 30 dB.
            foreach (var e in results.Success.Results.Where(e => e.SpeakerSide == SpeakerSide.Left && e.Result == Results.Pass).GroupBy(e => e.Frequency))
            {
                leftBuilder.HavingReading(ToneSpeechReadingType.AC, (uint)e.Last().Frequency, c => c.WithDecibels(e.Last().SoundLevel));
            }

            // The filter keeps only frequencies with no pass on this side, which HasPassed checks
            // against the whole result list.
            foreach (var e in results.Success.Results.Where(e => e.SpeakerSide == SpeakerSide.Left && e.Result == Results.Fail).GroupBy(e => e.Frequency).Where(g => !HasPassed(results, SpeakerSide.Left, g.Key)))
            {
                // A failed frequency carries no measured level, so it is stored as a no-response
                // at the configured maximum test level. A frequency that also passed (the 1 kHz
                // retest) keeps only its pass, since a set holds one reading per frequency.
                leftBuilder.HavingReading(ToneSpeechReadingType.ACNoResponse, (uint)e.Last().Frequency, c => c.WithDecibels(autoTestSettingService.MaximumTestLevel));
            }

            // The right ear repeats the left-ear steps with its own results.
            foreach (var e in results.Success.Results.Where(e => e.SpeakerSide == SpeakerSide.Right && e.Result == Results.Pass).GroupBy(e => e.Frequency))
            {
                rightBuilder.HavingReading(ToneSpeechReadingType.AC, (uint)e.Last().Frequency, c => c.WithDecibels(e.Last().SoundLevel));
            }

            foreach (var e in results.Success.Results.Where(e => e.SpeakerSide == SpeakerSide.Right && e.Result == Results.Fail).GroupBy(e => e.Frequency).Where(g => !HasPassed(results, SpeakerSide.Right, g.Key)))
            {
                rightBuilder.HavingReading(ToneSpeechReadingType.ACNoResponse, (uint)e.Last().Frequency, c => c.WithDecibels(autoTestSettingService.MaximumTestLevel));
            }

            // Both sets are added even when a side has no readings, so a test with results on one
            // ear still carries an empty set for the other.
            audiometryTestBuilder.HavingReadingSet(leftBuilder.Build()).HavingReadingSet(rightBuilder.Build());
        }

        /// <summary>
        /// True when any passing result exists for this side and frequency, whatever its level or
        /// position in the list.
        /// </summary>
        private static bool HasPassed(Result<TestResult, TestError> results, SpeakerSide side, int frequency)
        {
            return results.Success.Results.Any(e => e.SpeakerSide == side && e.Result == Results.Pass && e.Frequency == frequency);
        }
    }
}
