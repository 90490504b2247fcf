/*
 * Configures one frequency step of an automatic test through a fluent chain. CreateStep, an
 * override of the base builder, makes a new FrequencyStep and keeps it in a field. Every other
 * method forwards its argument to that step and returns the builder, so calls can chain. A setter
 * called first meets a null field and throws NullReferenceException. Calling CreateStep again
 * starts a fresh step, and later setters change only that one while the earlier step keeps its
 * values.
 */
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.Common.TestRunner;
using ObdeVex.Common.TestRunner.Builder;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools
{
    /// <summary>
    /// Each setter passes its value to the step made by CreateStep, so CreateStep must run before
    /// any setter.
    /// </summary>
    public class FrequencyStepBuilder : BaseStepBuilder
    {
        /// <summary>
        /// Null until CreateStep runs, and replaced rather than reset on each later call.
        /// </summary>
        private FrequencyStep frequencyStep;

        public FrequencyStepBuilder(TestSequenceBuilder sequenceBuilder) : base(sequenceBuilder)
        {
        }

        public FrequencyStepBuilder AddHeadphonesRange(int freq, IDevice device)
        {
            this.frequencyStep.AddHeadphonesRange(freq, device);
            return this;
        }

        /// <summary>
        /// Each service added is listened to; a press from any of them counts.
        /// </summary>
        public FrequencyStepBuilder AddPatientResponseService(IPatientResponseService patientResponseService)
        {
            this.frequencyStep.AddPatientResponseService(patientResponseService);
            return this;
        }

        /// <summary>
        /// Returns the same object that the setters then configure, so the sequence holds a step
        /// that is still being filled in after it is returned.
        /// </summary>
        public override ITestSequenceElement CreateStep()
        {
            this.frequencyStep = new FrequencyStep();
            return this.frequencyStep;
        }

        public FrequencyStepBuilder SetAutoTestDelayer(IAutoTestTaskDelayer autoTestTaskDelayer)
        {
            this.frequencyStep.SetAutoTestDelayer(autoTestTaskDelayer);
            return this;
        }

        public FrequencyStepBuilder SetController(AutoTestController controller)
        {
            this.frequencyStep.SetController(controller);
            return this;
        }

        /// <summary>
        /// The index is handed to the step as it is; the builder keeps no count of its own.
        /// </summary>
        public FrequencyStepBuilder SetIndex(int index)
        {
            this.frequencyStep.SetIndex(index);
            return this;
        }

        /// <summary>
        /// The highest level presented; a lower headphone limit for the frequency wins.
        /// </summary>
        public FrequencyStepBuilder SetMaxLevel(short maxLevel)
        {
            this.frequencyStep.SetMaxLevel(maxLevel);
            return this;
        }

        public FrequencyStepBuilder SetMinimalThreshold(short minimalThreshold)
        {
            this.frequencyStep.SetMinimalThreshold(minimalThreshold);
            return this;
        }

        public FrequencyStepBuilder SetMonitor(FrequencyStepMonitor frequencyStepMonitor)
        {
            this.frequencyStep.SetMonitor(frequencyStepMonitor);
            return this;
        }

        /// <summary>
        /// Internal, so only code in this assembly can give the step its noise behaviour;
        /// SetPauseOnTooMuchNoise is a separate setting on the step.
        /// </summary>
        internal FrequencyStepBuilder SetNoiseBehaviour(PauseAndRestartFrequencyOnNoiseLimitExceeded noiseBehaviour)
        {
            this.frequencyStep.SetNoiseBehaviour(noiseBehaviour);
            return this;
        }

        public FrequencyStepBuilder SetNoResponseBehaviour(NoResponseBahaviour noResponseBehaviour)
        {
            this.frequencyStep.SetNoResponseBehaviour(noResponseBehaviour);
            return this;
        }

        public FrequencyStepBuilder SetPauseOnTooMuchNoise(bool pause)
        {
            this.frequencyStep.SetPauseOnTooMuchNoise(pause);
            return this;
        }

        public FrequencyStepBuilder SetPulseTone(bool pulseTone)
        {
            this.frequencyStep.SetPulseTone(pulseTone);
            return this;
        }

        /// <summary>
        /// How many times a frequency without a threshold is tried again.
        /// </summary>
        public FrequencyStepBuilder SetRepeatLimit(int repeatLimit)
        {
            this.frequencyStep.SetRepeatLimit(repeatLimit);
            return this;
        }

        public FrequencyStepBuilder SetStepLevel(int stepLevel)
        {
            this.frequencyStep.SetStepLevel(stepLevel);
            return this;
        }

        public FrequencyStepBuilder SetTestStartingLevel(short testStartingLevel)
        {
            this.frequencyStep.SetTestStartingLevel(testStartingLevel);
            return this;
        }

        /// <summary>
        /// Sets the target frequency, device, channel and speaker side together, in one call on the
        /// step.
        /// </summary>
        public FrequencyStepBuilder SetupStep(int targetFrequency, IDevice device, IDeviceChannel deviceChannel, SpeakerSide speakerSide)
        {
            this.frequencyStep.SetupStep(targetFrequency, device, deviceChannel, speakerSide);
            return this;
        }

        /// <summary>
        /// The pair is passed as one tuple with totalRequired first and hitsRequired second, so the
        /// order of the two numbers matters.
        /// </summary>
        public FrequencyStepBuilder SetWhTestMethod((int totalRequired, int hitsRequired) whTestMethod)
        {
            this.frequencyStep.SetWhTestMethod(whTestMethod);
            return this;
        }
    }
}
