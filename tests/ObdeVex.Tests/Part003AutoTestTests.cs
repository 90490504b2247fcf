/*
 * Runs the automatic audiometry tests end to end on TeslaRig.Instance's device. A simulated
 * patient, reached through rig.StandIn, answers with fixed thresholds per ear and frequency; its
 * channel settings such as "toneSwitch" can be read and its RoomNoise set. Settings builds a mock
 * with fixed method parameters and only the chosen frequencies presented, and StandardTest turns
 * it into a test on the device's first channel. Run executes the test's StartStep with the Runner
 * and always unbinds the frequency steps afterwards, and Thresholds flattens the results into
 * strings. The calculator tests skip the device and feed stacks of responses to the calculators
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.Common.TestRunner;
using ObdeVex.Domain;
using TeslaIntegration.Interfaces;
using Xunit;

namespace ObdeVex.Tests
{
    // Runs against the Tesla stand-in, whose client logs to the logging test's "File" logger.
    [Collection("File logger")]
    public class Part003AutoTestTests
    {
        private static AutoTestSettingServiceMock Settings(Ear ear, params short[] frequencies)
        {
            // Start at 30, 5 dB steps, two-of-three rule, levels from -10 to 80. An infinite noise
            // limit means the noise pause cannot trigger unless a test lowers the limit.
            var settings = new AutoTestSettingServiceMock
            {
                SelectedEar = ear,
                StepLevel = StepLevel.db5,
                WHTestMethod = WHTestMethod.TwoOfThree,
                TestStartingLevel = 30,
                MinimalThreshold = -10,
                MaximumTestLevel = 80,
                AcceptableNoiseLimit = double.PositiveInfinity,
                Reversals = 3,
                PeaksAndValleys = 0
            };
            // The mock's own frequency list is kept, and only its IsPresented flags change, so the
            // set of frequencies and their order stay the mock's.
            settings.Frequencies = settings.Frequencies
                .Select(f => new FrequencySetting { Frequency = f.Frequency, IsPresented = frequencies.Contains(f.Frequency) })
                .ToArray();
            return settings;
        }

        private static Result<TestResult, TestError> Run(AutomaticTestTools tools)
        {
            // The Runner updates the result by ref, starting from a success that holds an empty
            // TestResult.
            Result<TestResult, TestError> results = Result<TestResult, TestError>.Succeeded(new TestResult());
            try
            {
                new Runner().Run(tools.StartStep, ref results);
            }
            finally
            {
                // Unbinding runs in finally so the steps are released even when the run throws,
                // before the next test builds new tools on the same device.
                tools.UnbindFrequencySteps();
            }
            return results;
        }

        private static AutomaticTestTools StandardTest(IAutoTestSettingService settings, FrequencyStepMonitor monitor = null)
        {
            IDevice device = TeslaRig.Instance.Device;
            // Without a monitor argument each test gets a fresh FrequencyStepMonitor.
            var provider = new AutomaticTestProvider(settings, new DevicePatientResponseService(null), monitor ?? new FrequencyStepMonitor(), new AutoTestAcceptableNoiseLevelListener(), new ShortDelayer(10));
            return provider.GetAutoTest(device, device.Channels[0]);
        }

        private static string[] Thresholds(Result<TestResult, TestError> results)
        {
            // Each result becomes "Side Frequency Result Level", for example "Right 1000 Tone 25".
            return results.Success.Results.Select(r => r.SpeakerSide + " " + r.Frequency + " " + r.Result + " " + r.SoundLevel).ToArray();
        }

        [Fact]
        public void TheStandardMethodThenBekesyFindTheThresholdsThePatientWasGiven()
        {
            TeslaRig rig = TeslaRig.Instance;
            var settings = Settings(Ear.Both, 1000, 2000);
            var monitor = new FrequencyStepMonitor();
            var progress = new TestProgressWatcher(settings, monitor);
            var frequenciesShown = new List<int>();
            // Each FrequencyChanged records the monitor's frequency at that moment.
            monitor.FrequencyChanged += (sender, e) => frequenciesShown.Add(((FrequencyStepMonitor)sender).CurrentFrequency);

            // The monitor is passed in so its events can be watched during the run.
            var standard = Run(StandardTest(settings, monitor));

            Assert.True(standard.IsSuccess);
            // The right ear is tested before the left, and each threshold is the one the simulated
            // patient holds for that ear and frequency.
            Assert.Equal(new[] { "Right 1000 Tone 25", "Right 2000 Tone 40", "Left 1000 Tone 35", "Left 2000 Tone 50" }, Thresholds(standard));
            Assert.All(standard.Success.Results, r => Assert.Equal(Results.Pass, r.Result));
            // Two frequencies times two ears give 4 steps.
            Assert.Equal(4, progress.TotalStepsCount);
            // The last step number is 3, not 4, so steps are counted from 0.
            Assert.Equal(3, progress.CurrentStepNumber);
            // The monitor reports every step's frequency once, including the repeat of 1000 Hz for
            // the left ear.
            Assert.Equal(new[] { 1000, 2000, 1000, 2000 }, frequenciesShown);

            // The Bekesy run reuses the same settings and monitor with its own calculator, and it
            // must reach the same thresholds.
            var bekesyProvider = new BekesyTestProvider(settings, new DevicePatientResponseService(null), monitor, new BekesyResultCalculator(settings), new AutoTestAcceptableNoiseLevelListener(), new ShortDelayer(10));
            var bekesy = Run(bekesyProvider.GetAutoTest(rig.Device, rig.Device.Channels[0]));

            Assert.True(bekesy.IsSuccess);
            Assert.Equal(new[] { "Right 1000 Tone 25", "Right 2000 Tone 40", "Left 1000 Tone 35", "Left 2000 Tone 50" }, Thresholds(bekesy));
            // The tone switch is polled for up to 2 s until it reads "Off" after the run.
            Assert.True(SpinWait.SpinUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "Off", 2000));
        }

        [Fact]
        public void TooMuchRoomNoisePausesTheToneAndTheFrequencyStartsAgainWhenItIsQuiet()
        {
            TeslaRig rig = TeslaRig.Instance;
            var settings = Settings(Ear.Right, 1000);
            // The noise pause is enabled with a limit of 50.
            settings.AcceptableNoisePauseEnabled = true;
            settings.AcceptableNoiseLimit = 50;
            var monitor = new FrequencyStepMonitor();
            var noiseStates = new List<bool>();
            monitor.IsAcceptableNoiseLimitExceededChanged += (sender, e) => noiseStates.Add(monitor.IsAcceptableNoiseLimitExceeded);
            // The microphone is enabled so room noise is measured; finally turns it off again.
            rig.Device.SetMicEnable(true);
            try
            {
                AutomaticTestTools tools = StandardTest(settings, monitor);
                // The test runs on a pool thread so the noise can be changed while it is in
                // progress.
                Task<Result<TestResult, TestError>> run = Task.Run(() => Run(tools));
                // A tone switched "On" shows the test has reached its first presentation.
                Assert.True(SpinWait.SpinUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "On", 5000));

                // A noise of 70 is above the limit of 50.
                rig.StandIn.RoomNoise = 70;
                Assert.True(SpinWait.SpinUntil(() => monitor.IsAcceptableNoiseLimitExceeded, 5000));
                // The monitor must flag the excess, and the tone must go off.
                Assert.True(SpinWait.SpinUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "Off", 2000));
                // The tone must stay off for a further 500 ms, and the run must not finish while
                // it is noisy.
                Assert.False(SpinWait.SpinUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "On", 500));
                Assert.False(run.IsCompleted);

                // A noise of 30 is below the limit. The frequency starts again and finishes with
                // the patient's threshold of 25.
                rig.StandIn.RoomNoise = 30;
                Assert.True(run.Wait(15000));
                Assert.Equal(new[] { "Right 1000 Tone 25" }, Thresholds(run.Result));
                // The flag changed exactly twice, first to exceeded and then back.
                Assert.Equal(new[] { true, false }, noiseStates);
            }
            finally
            {
                // Noise and microphone are reset in finally so later tests on the shared rig start
                // quiet.
                rig.StandIn.RoomNoise = 30;
                rig.Device.SetMicEnable(false);
            }
        }

        [Fact]
        public void AFrequencyWithoutResponseStopsTheTestOrIsSkippedAsSet()
        {
            // The patient hears nothing at 4000 Hz.
            var settings = Settings(Ear.Right, 1000, 4000);
            // A maximum of 45 is reached without a response at 4000 Hz, which is recorded as "Fail
            // 45".
            settings.MaximumTestLevel = 45;
            settings.StopTestOnNoResponse = true;

            // With StopTestOnNoResponse set, the run fails with NoResponse as its message, yet its
            // success side still lists both frequencies.
            var stopped = Run(StandardTest(settings));

            Assert.True(stopped.IsFailure);
            Assert.Equal(Results.NoResponse.ToString(), stopped.Failure.GetErrorMessage());
            Assert.Equal(new[] { "Right 1000 Tone 25", "Right 4000 Fail 45" }, Thresholds(stopped));

            // Cleared, the same no-response is only recorded, and the run succeeds with identical
            // results.
            settings.StopTestOnNoResponse = false;

            var skipped = Run(StandardTest(settings));

            Assert.True(skipped.IsSuccess);
            Assert.Equal(new[] { "Right 1000 Tone 25", "Right 4000 Fail 45" }, Thresholds(skipped));
        }

        [Fact]
        public void StoppingTheTestEndsItIncompleteWithTheToneOff()
        {
            TeslaRig rig = TeslaRig.Instance;
            AutomaticTestTools tools = StandardTest(Settings(Ear.Both, 1000, 2000));
            // Run on a pool thread so StopTest can be called while the tone is on.
            Task<Result<TestResult, TestError>> run = Task.Run(() => Run(tools));
            Assert.True(SpinWait.SpinUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "On", 5000));

            tools.Controller.StopTest();

            Assert.True(run.Wait(5000));
            Assert.True(run.Result.IsFailure);
            // A stop is reported as a failure whose message is TestIncomplete.
            Assert.Equal(Results.TestIncomplete.ToString(), run.Result.Failure.GetErrorMessage());
            // The success side is still readable on a failed result, and here it holds no
            // thresholds.
            Assert.Empty(run.Result.Success.Results);
            // The tone is switched off after the stop, polled for up to 2 s.
            Assert.True(SpinWait.SpinUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "Off", 2000));
        }

        [Fact]
        public void ABekesyRunThatFailsEndsTheStepInsteadOfHanging()
        {
            // With no reversals set, the calculator fails on the first release of the button.
            TeslaRig rig = TeslaRig.Instance;
            var settings = Settings(Ear.Right, 1000);
            settings.Reversals = 0;
            var provider = new BekesyTestProvider(settings, new DevicePatientResponseService(null), new FrequencyStepMonitor(), new BekesyResultCalculator(settings), new AutoTestAcceptableNoiseLevelListener(), new ShortDelayer(10));
            AutomaticTestTools tools = provider.GetAutoTest(rig.Device, rig.Device.Channels[0]);

            Task<Result<TestResult, TestError>> run = Task.Run(() => Run(tools));

            // Finishing within 10 s shows the failed step ended the run rather than waiting
            // forever.
            Assert.True(run.Wait(10000));
            Assert.True(run.Result.IsFailure);
            Assert.True(SpinWait.SpinUntil(() => rig.StandIn.GetChannelSetting(0, "toneSwitch") == "Off", 2000));
        }

        [Fact]
        public void CalculatorsTurnResponsesIntoThresholds()
        {
            // Three reversals and five peaks and valleys are the parameters of the trace below.
            var settings = new AutoTestSettingServiceMock { Reversals = 3, PeaksAndValleys = 5 };
            var bekesy = new BekesyResultCalculator(settings);
            var tracking = new Stack<CurrentSound>();
            // Each pair is a level and whether the button was pressed at it; the stack puts the
            // last pair on top.
            foreach (var (level, pressed) in new[] { (30f, true), (32.5f, true), (35f, true), (37.5f, false), (35f, true), (32.5f, false), (35f, true), (37.5f, false) })
            {
                tracking.Push(new CurrentSound(level, pressed));
            }

            Assert.Equal(ResultType.SoundLevel, bekesy.GetResult(tracking, out float? bekesyLevel));
            // Runs 30-35 (mean 32.5), 35 and 35: window mean 34.17, rounded up.
            Assert.Equal(35f, bekesyLevel);
            // A single pressed response is not enough for a Bekesy threshold.
            Assert.False(bekesy.TryGetResult(new Stack<CurrentSound>(new[] { new CurrentSound(30f, true) }), out _));

            var standard = new ComputerResultCalculator(default(ComputerTestSettings));
            // Heard at 25, missed at 20, heard at 25 again.
            var ascending = new Stack<CurrentSound>();
            ascending.Push(new CurrentSound(25f, true));
            ascending.Push(new CurrentSound(20f, false));
            ascending.Push(new CurrentSound(25f, true));
            // With the miss between them, two responses at 25 do not yet give a result.
            Assert.False(standard.TryGetResult(ascending, out _));
            ascending.Push(new CurrentSound(25f, true));
            // A third response at 25 gives 25.
            Assert.Equal(ResultType.SoundLevel, standard.GetResult(ascending, out float? standardLevel));
            Assert.Equal(25f, standardLevel);
            ascending.Push(new CurrentSound(40f, true));
            // A response at 40 widens the spread of responses, and the result turns into
            // ResponsesRangeTooWide.
            Assert.Equal(ResultType.ResponsesRangeTooWide, standard.GetResult(ascending, out _));
        }

        [Fact]
        public void TheStandardThresholdIsALevelHeardAsOftenAsTheRuleAsks()
        {
            // Two of three: 25 was heard twice, then 30 once.
            var standard = new ComputerResultCalculator(default(ComputerTestSettings));
            var ascending = new Stack<CurrentSound>();
            ascending.Push(new CurrentSound(25f, true));
            ascending.Push(new CurrentSound(25f, true));
            ascending.Push(new CurrentSound(30f, true));
            Assert.Equal(ResultType.SoundLevel, standard.GetResult(ascending, out float? level));
            Assert.Equal(25f, level);

            // The Stack constructor pushes the array in order, so 35 ends on top. Each level heard
            // once gives no result.
            var onceEach = new Stack<CurrentSound>(new[] { new CurrentSound(25f, true), new CurrentSound(30f, true), new CurrentSound(35f, true) });
            Assert.False(standard.TryGetResult(onceEach, out _));
        }

        [Fact]
        public void FrequenciesStartAt1000HzWithTheRetestBeforeTheLowerOnes()
        {
            var settings = Settings(Ear.Right, 250, 500, 1000, 2000);

            // With the retest, the order is 1000, the higher frequencies, 1000 again, then the
            // lower ones in ascending order.
            Assert.Equal(new[] { 1000, 2000, 1000, 250, 500 }, AutomaticTestProviderTools.GetFrequenciesAsIntArrayAccordingToSettings(settings.Frequencies, true));
            // Without 1000 and without the retest, the frequencies simply come in ascending order.
            Assert.Equal(new[] { 250, 500 }, AutomaticTestProviderTools.GetFrequenciesAsIntArrayAccordingToSettings(Settings(Ear.Right, 250, 500).Frequencies, false));
        }
    }
}
