/*
 * Builds the step chain for a standard automatic test. For each selected ear, and for each
 * frequency in the rotated order from AutomaticTestProviderTools, one FrequencyStep is added to a
 * TestSequenceBuilder. The steps share one controller, monitor, noise behaviour, response service
 * and delayer. The chain's start step comes back with the controller and monitor in
 * AutomaticTestTools. UnbindFrequencySteps later walks that chain through Next to detach each
 * FrequencyStep from its events.
 */
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.Common.TestRunner.Builder;
using System;
using System.Linq;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools.Services
{
    public struct AutomaticTestTools
    {
        public AutoTestController Controller;
        public FrequencyStepMonitor Monitor;
        public Common.TestRunner.BaseTestStep<TestResult, TestError> StartStep;

        public void UnbindFrequencySteps()
        {
            // Follows Next from StartStep until it reaches null, skipping steps that are not
            // FrequencyStep. On a default instance StartStep is null, so nothing happens.
            for (Common.TestRunner.BaseTestStep<TestResult, TestError> currentStep = this.StartStep; currentStep != null; currentStep = currentStep.Next)
            {
                var freqStep = currentStep as FrequencyStep;
                if (freqStep != null)
                {
                    freqStep.UnsubscribeFromEvents();
                }
            }
        }

    }

    public class AutomaticTestProvider : IAutoTestProvider
    {
        private readonly AutoTestAcceptableNoiseLevelListener autoTestAcceptableNoiseLevelListener;
        private readonly IAutoTestTaskDelayer autoTestTaskDelayer;
        private readonly FrequencyStepMonitor monitor;
        private readonly IPatientResponseService patientResponseService;
        private readonly IAutoTestSettingService settings;

        public AutomaticTestProvider(IAutoTestSettingService settings, IPatientResponseService patientResponseService, FrequencyStepMonitor monitor, AutoTestAcceptableNoiseLevelListener autoTestAcceptableNoiseLevelListener, IAutoTestTaskDelayer autoTestTaskDelayer)
        {
            this.settings = settings;
            this.patientResponseService = patientResponseService;
            this.monitor = monitor;
            this.autoTestTaskDelayer = autoTestTaskDelayer;
            // When no listener is passed, the field stays null and is handed on as null to the
            // noise behaviour.
            if (autoTestAcceptableNoiseLevelListener != null)
            {
                this.autoTestAcceptableNoiseLevelListener = autoTestAcceptableNoiseLevelListener;
            }
        }


        public AutomaticTestTools GetAutoTest(IDevice device, IDeviceChannel deviceChannel)
        {
            // With no channel no steps are built, and the returned struct has a null controller,
            // monitor and start step.
            if (deviceChannel == null)
                return default(AutomaticTestTools);

            int repeatCount = 0;
            // Maps the repeat setting to the step repeat limit. Infinite becomes int.MaxValue, and
            // any value not listed keeps 0.
            switch (settings.FrequencyRepeatNumber)
            {
                case RepeatIfFailCounter.DontRepeat:
                    repeatCount = 0;
                    break;
                case RepeatIfFailCounter.One:
                    repeatCount = 1;
                    break;
                case RepeatIfFailCounter.Two:
                    repeatCount = 2;
                    break;
                case RepeatIfFailCounter.Three:
                    repeatCount = 3;
                    break;
                case RepeatIfFailCounter.Infinite:
                    repeatCount = int.MaxValue;
                    break;
            }

            var frequencies = AutomaticTestProviderTools.GetFrequenciesAsIntArrayAccordingToSettings(settings.Frequencies, settings.Retesting1kHz);
            var sides = SpeakerSideResolver.Resolve(settings.SelectedEar);
            AutoTestController controller = new AutoTestController();
            var noiseBehaviour = new PauseAndRestartFrequencyOnNoiseLimitExceeded(device, this.settings, this.autoTestAcceptableNoiseLevelListener );

            var sequenceBuilder = new TestSequenceBuilder();
            // index keeps counting across both loops, so with two ears and five frequencies the
            // second ear's steps get indexes 5 to 9.
            int index = 0;
            foreach (var side in sides)
            {
                foreach (var frequency in frequencies)
                {
                    // Each step gets a new DevicePatientResponseService on the device plus the
                    // shared service. One noise behaviour object is shared by every step.
                    sequenceBuilder.BuildStep<FrequencyStepBuilder>()
                        .AddHeadphonesRange(frequency, device)
                        .AddPatientResponseService(new DevicePatientResponseService(device))
                        .AddPatientResponseService(patientResponseService)
                        .SetController(controller)
                        .SetIndex(index++)
                        .SetMinimalThreshold(settings.MinimalThreshold)
                        .SetMonitor(monitor)
                        .SetNoiseBehaviour(noiseBehaviour)
                        .SetNoResponseBehaviour(settings.StopTestOnNoResponse ? NoResponseBahaviour.StopTest : NoResponseBahaviour.SkipFrequency)
                        .SetPauseOnTooMuchNoise(settings.AcceptableNoisePauseEnabled)
                        .SetRepeatLimit(repeatCount)
                        .SetStepLevel(StepLevelResolver.Resolve(settings.StepLevel))
                        .SetTestStartingLevel(settings.TestStartingLevel)
                        .SetAutoTestDelayer(this.autoTestTaskDelayer)
                        .SetupStep(frequency, device, deviceChannel, side)
                        .SetWhTestMethod(WhMethodResolver.Resolve(settings.WHTestMethod))
                        .SetPulseTone(settings.PulseTone)
                        .SetMaxLevel(settings.MaximumTestLevel)
                        .Add();
                }
            }

            // The cast gives the start step the TestResult/TestError step type that
            // UnbindFrequencySteps walks through Next.
            Common.TestRunner.BaseTestStep<TestResult, TestError> resultStep = (Common.TestRunner.BaseTestStep<TestResult, TestError>)sequenceBuilder.GetStartStep();

            return new AutomaticTestTools()
            {
                Monitor = monitor,
                Controller = controller,
                StartStep = resultStep
            };
        }
    }

    public static class AutomaticTestProviderTools
    {
        public static int[] GetFrequenciesAsIntArrayAccordingToSettings(FrequencySetting[] frequenciesArray, bool retesting1khz)
        {
            const int notableFreqency = 1000;

            // Only frequencies marked IsPresented are kept, and each is cast to int, so any
            // fractional part is dropped.
            var frequencies = frequenciesArray
                .Where(freq => freq.IsPresented)
                .Select(x => (int)x.Frequency).
                ToArray();
            
            // If 1000 is absent, IndexOf returns -1, so Take yields nothing and Skip yields the
            // whole array. The result is then the original order, plus 1000 at the end when
            // retesting.
            var freqIndex = Array.IndexOf(frequencies, notableFreqency);

            var first = frequencies.Take(freqIndex);
            var second = frequencies.Skip(freqIndex);

            var lst = new System.Collections.Generic.List<int>();
            // The order is rotated so the test starts at 1000. Example: [250, 500, 1000, 2000,
            // 4000] with retesting gives [1000, 2000, 4000, 1000, 250, 500]. Without retesting,
            // the second 1000 is left out.
            lst.AddRange(second);
            if (retesting1khz) lst.Add(1000);
            lst.AddRange(first);

            return lst.ToArray();
        }
    }
}
