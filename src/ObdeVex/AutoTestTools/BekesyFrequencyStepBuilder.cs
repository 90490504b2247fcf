/*
 * Builds a configured BekesyFrequencyStep through chained calls. CreateStep makes the instance,
 * and each other method forwards its arguments to a setter on that instance and returns the
 * builder. The setters use the instance without a null check, so CreateStep has to run before any
 * of them, and a later CreateStep starts a new step that subsequent calls configure.
 */
using ObdeVex.AutoTestTools.Services;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.Common.TestRunner;
using ObdeVex.Common.TestRunner.Builder;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools
{
    public class BekesyFrequencyStepBuilder : BaseStepBuilder
    {
        /// <summary>
        /// Null until CreateStep runs and replaced by each later call to it.
        /// </summary>
        private BekesyFrequencyStep bekesyFrequencyStep;

        /// <summary>
        /// Only passes the sequence builder to the base; the step itself is not created here.
        /// </summary>
        public BekesyFrequencyStepBuilder(TestSequenceBuilder sequenceBuilder) : base(sequenceBuilder)
        {
            //ignored
        }

        /// <summary>
        /// The range is read at once, so the device has to be connected when this is called. The
        /// frequency given here is independent of the one passed to SetupStep.
        /// </summary>
        public BekesyFrequencyStepBuilder AddHeadphonesRange(int freq, IDevice device)
        {
            this.bekesyFrequencyStep.AddHeadphonesRange(freq, device);
            return this;
        }

        public BekesyFrequencyStepBuilder AddPatientResponseService(IPatientResponseService patientResponseService)
        {
            this.bekesyFrequencyStep.AddPatientResponseService(patientResponseService);
            return this;
        }

        /// <summary>
        /// Returns the same instance that the setters then configure.
        /// </summary>
        public override ITestSequenceElement CreateStep()
        {
            this.bekesyFrequencyStep = new BekesyFrequencyStep();
            return this.bekesyFrequencyStep;
        }

        public BekesyFrequencyStepBuilder SetAutoTestDelayer(IAutoTestTaskDelayer autoTestTaskDelayer)
        {
            this.bekesyFrequencyStep.SetAutoTestDelayer(autoTestTaskDelayer);
            return this;
        }

        public BekesyFrequencyStepBuilder SetCalculator(IResultCalculator resultCalculator)
        {
            this.bekesyFrequencyStep.SetCalculator(resultCalculator);
            return this;
        }

        public BekesyFrequencyStepBuilder SetController(AutoTestController controller)
        {
            this.bekesyFrequencyStep.SetController(controller);
            return this;
        }

        /// <summary>
        /// Forwards to the step's SetMonitor exactly as SetMonitor does; no headphone range is
        /// read.
        /// </summary>
        public BekesyFrequencyStepBuilder SetHeadphonesRange(FrequencyStepMonitor frequencyStepMonitor)
        {
            this.bekesyFrequencyStep.SetMonitor(frequencyStepMonitor);
            return this;
        }

        public BekesyFrequencyStepBuilder SetMinLevel(float minLevel)
        {
            this.bekesyFrequencyStep.SetMinLevel(minLevel);
            return this;
        }

        public BekesyFrequencyStepBuilder SetMonitor(FrequencyStepMonitor frequencyStepMonitor)
        {
            this.bekesyFrequencyStep.SetMonitor(frequencyStepMonitor);
            return this;
        }

        /// <summary>
        /// Needed before the step runs, because the step reads the noise behaviour without a null
        /// check.
        /// </summary>
        internal BekesyFrequencyStepBuilder SetNoiseBehaviour(
            PauseAndRestartFrequencyOnNoiseLimitExceeded noiseBehaviour)
        {
            this.bekesyFrequencyStep.SetNoiseBehaviour(noiseBehaviour);
            return this;
        }

        public BekesyFrequencyStepBuilder SetPauseOnTooMuchNoise(bool pause)
        {
            this.bekesyFrequencyStep.SetPauseOnTooMuchNoise(pause);
            return this;
        }

        public BekesyFrequencyStepBuilder SetReversals(int reversals)
        {
            this.bekesyFrequencyStep.SetReversals(reversals);
            return this;
        }

        /// <summary>
        /// Level used when no earlier result applies and after every resume.
        /// </summary>
        public BekesyFrequencyStepBuilder SetStartLevel(float startLevel)
        {
            this.bekesyFrequencyStep.SetStartLevel(startLevel);
            return this;
        }

        public BekesyFrequencyStepBuilder SetStepLevel(float stepLevel)
        {
            this.bekesyFrequencyStep.SetStepLevel(stepLevel);
            return this;
        }

        /// <summary>
        /// The step stores this as ushort, so it must fit 0..65535.
        /// </summary>
        public BekesyFrequencyStepBuilder SetStepSoundTime(int stepSoundTime)
        {
            this.bekesyFrequencyStep.SetStepSoundTime(stepSoundTime);
            return this;
        }

        /// <summary>
        /// Milliseconds per presentation, including the wait for the response.
        /// </summary>
        public BekesyFrequencyStepBuilder SetStepTotalTime(int stepTotalTime)
        {
            this.bekesyFrequencyStep.SetStepTotalTime(stepTotalTime);
            return this;
        }

        /// <summary>
        /// NoResponse is still added to the test result; this only turns the step's return value
        /// into a failure.
        /// </summary>
        public BekesyFrequencyStepBuilder SetStopTestWhenNoResponse(bool stopWhenNoResponse)
        {
            this.bekesyFrequencyStep.SetStopTestWhenNoResponse(stopWhenNoResponse);
            return this;
        }

        public BekesyFrequencyStepBuilder SetupStep(int targetFrequency,
                                                    IDeviceChannel deviceChannel,
                                                    SpeakerSide speakerSide)
        {
            this.bekesyFrequencyStep.SetupStep(targetFrequency, deviceChannel, speakerSide);
            return this;
        }
    }
}
