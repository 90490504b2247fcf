/*
 * Builds the step chain for a Bekesy test from the settings service. For each ear, and for each
 * frequency in the order from AutomaticTestProviderTools, one step from BekesyFrequencyStepBuilder
 * is added. The steps share one controller, monitor, noise behaviour, response service and
 * delayer. Each step also gets a new BekesyResultCalculator and its own device response service.
 * The chain start is returned with the controller and monitor in the same AutomaticTestTools
 * bundle the standard provider uses.
 */
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.Common.TestRunner.Builder;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools.Services
{
    public class BekesyTestProvider : IAutoTestProvider
    {
        private readonly AutoTestAcceptableNoiseLevelListener autoTestAcceptableNoiseLevelListener;
        private readonly IAutoTestSettingService autoTestSettingService;
        private readonly IAutoTestTaskDelayer autoTestTaskDelayer;
        private readonly BekesyResultCalculator bekesyResultCalculator;
        private readonly FrequencyStepMonitor frequencyStepMonitor;
        private readonly IPatientResponseService patientResponseService;

        public BekesyTestProvider(IAutoTestSettingService settings, IPatientResponseService patientResponseService, FrequencyStepMonitor monitor, BekesyResultCalculator bekesyResultCalculator, AutoTestAcceptableNoiseLevelListener autoTestAcceptableNoiseLevelListener, IAutoTestTaskDelayer autoTestTaskDelayer)
        {
            autoTestSettingService = settings;
            this.patientResponseService = patientResponseService;
            frequencyStepMonitor = monitor;
            this.bekesyResultCalculator = bekesyResultCalculator;
            this.autoTestTaskDelayer = autoTestTaskDelayer;
            // When no listener is passed, the field stays null and reaches the noise behaviour as
            // null.
            if (autoTestAcceptableNoiseLevelListener != null)
            {
                this.autoTestAcceptableNoiseLevelListener = autoTestAcceptableNoiseLevelListener;
            }
        }



        public AutomaticTestTools GetAutoTest(IDevice device, IDeviceChannel deviceChannel)
        {
            // Uses the same frequency rotation as the standard provider: start at 1000, optionally
            // retest 1000, then the lower frequencies.
            var frequencies = AutomaticTestProviderTools.GetFrequenciesAsIntArrayAccordingToSettings(autoTestSettingService.Frequencies, autoTestSettingService.Retesting1kHz);
            var sides = SpeakerSideResolver.Resolve(autoTestSettingService.SelectedEar);
            var noiseBehaviour = new PauseAndRestartFrequencyOnNoiseLimitExceeded(device, autoTestSettingService, autoTestAcceptableNoiseLevelListener);
            var controller = new AutoTestController();

            var sequenceBuilder = new TestSequenceBuilder();
            // Steps are added ear by ear, with every frequency of one ear before the next ear.
            foreach (var side in sides)
            {
                foreach (var frequency in frequencies)
                {
                    sequenceBuilder.BuildStep<BekesyFrequencyStepBuilder>()
                        .AddHeadphonesRange(frequency, device)
                        .AddPatientResponseService(new DevicePatientResponseService(device))
                        .AddPatientResponseService(patientResponseService)
                        .SetCalculator(new BekesyResultCalculator(autoTestSettingService))
                        .SetController(controller)
                        .SetMinLevel(autoTestSettingService.MinimalThreshold)
                        .SetMonitor(frequencyStepMonitor)
                        .SetNoiseBehaviour(noiseBehaviour)
                        .SetPauseOnTooMuchNoise(autoTestSettingService.AcceptableNoisePauseEnabled)
                        .SetReversals(autoTestSettingService.Reversals)
                        .SetStartLevel(autoTestSettingService.TestStartingLevel)
                        .SetStepLevel(2.5f)
                        .SetAutoTestDelayer(this.autoTestTaskDelayer)
                        .SetStopTestWhenNoResponse(autoTestSettingService.StopTestOnNoResponse)
                        .SetupStep(frequency, deviceChannel, side)
                        .Add();
                }
            }

            var resultStep = (Common.TestRunner.BaseTestStep<TestResult, TestError>)sequenceBuilder.GetStartStep();

            return new AutomaticTestTools()
            {
                Monitor = frequencyStepMonitor,
                Controller = controller,
                StartStep = resultStep
            };
        }

    }

}
