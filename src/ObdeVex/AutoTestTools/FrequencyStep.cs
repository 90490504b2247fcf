using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.Common.TestRunner;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools
{
    /// <summary>
    /// Runs one frequency and ear by the standard (Hughson-Westlake) method: a heard tone is
    /// followed by one two steps lower, a missed one by one a step higher. The responses to tones
    /// reached from below (and to tones at the minimal threshold) go to the calculator of the WH
    /// rule, which gives the threshold. No response at the maximum level, or responses too far
    /// apart, fail the frequency, which is then repeated up to the repeat limit.
    /// </summary>
    public class FrequencyStep : BaseTestStep<TestResult, TestError>
    {
        private readonly object stateLock = new object();
        private readonly HashSet<PauseSource> currentPauseSources = new HashSet<PauseSource>();
        /// <summary>
        /// Set while no pause source is active.
        /// </summary>
        private readonly ManualResetEventSlim notPaused = new ManualResetEventSlim(true);
        private readonly List<IPatientResponseService> patientResponseServices = new List<IPatientResponseService>();
        private AutoTestController autoTestController;
        private IAutoTestTaskDelayer autoTestTaskDelayer;
        private IDeviceChannel deviceChannel;
        private FrequencyStepMonitor frequencyStepMonitor;
        private float? headphonesMaxLevel;
        private float maxLevel = 100f;
        private float minimalThreshold = -10f;
        private PauseAndRestartFrequencyOnNoiseLimitExceeded noiseBehaviour;
        private NoResponseBahaviour noResponseBehaviour;
        private bool pauseOnTooMuchNoise;
        private bool pulseTone;
        private int repeatLimit;
        private volatile bool responded;
        private volatile bool restartRequested;
        private CancellationTokenSource runCancellation = new CancellationTokenSource();
        private SpeakerSide speakerSide;
        private int stepLevel = 5;
        private volatile bool stopped;
        private int targetFrequency;
        private float testStartingLevel = 30f;
        private int tonePauseTime = 1500;
        private int toneTime = 1000;
        private (int totalRequired, int hitsRequired) whTestMethod = (3, 2);

        /// <summary>
        /// Blocks the caller until the frequency has a result or the test is stopped. A pause
        /// holds the tones; a resume or a restart request starts the frequency again.
        /// </summary>
        public override Result<TestResult, TestError> Process(TestResult testResult)
        {
            if (this.pauseOnTooMuchNoise && this.noiseBehaviour != null)
            {
                this.noiseBehaviour.NoiseLimitExceededChanged += this.NoiseLimitExceededChanged;
            }

            if (this.frequencyStepMonitor != null)
            {
                this.frequencyStepMonitor.OnStepStarted(this);
                this.frequencyStepMonitor.IsAcceptableNoiseLimitExceeded = this.noiseBehaviour?.NoiseLimitExceeded == true;
                this.frequencyStepMonitor.CurrentFrequency = this.targetFrequency;
                this.frequencyStepMonitor.CurrentSpeakerSide = this.speakerSide;
            }

            this.deviceChannel.SetOutputSpeaker(this.speakerSide);
            this.deviceChannel.SetToneSwitchType(this.pulseTone ? ToneSwitchType.Pulse : ToneSwitchType.Continous);

            if (this.pauseOnTooMuchNoise && this.noiseBehaviour?.NoiseLimitExceeded == true)
            {
                this.PauseStep(PauseSource.NoiseLimitExceeded);
            }

            bool thresholdFound = false;
            float level = 0;
            int repeats = 0;
            while (!this.stopped)
            {
                thresholdFound = this.RunFrequency(out level);
                if (this.stopped)
                {
                    break;
                }

                if (this.restartRequested)
                {
                    // A restart begins the frequency anew and does not count as a repeat.
                    this.restartRequested = false;
                    continue;
                }

                if (thresholdFound || repeats >= this.repeatLimit)
                {
                    break;
                }

                repeats++;
            }

            if (this.pauseOnTooMuchNoise && this.noiseBehaviour != null)
            {
                this.noiseBehaviour.NoiseLimitExceededChanged -= this.NoiseLimitExceededChanged;
            }

            this.deviceChannel.StopTone();

            if (this.stopped)
            {
                return Result<TestResult, TestError>.Failed(testResult, new TestError(Results.TestIncomplete.ToString()));
            }

            testResult.AddResult(new FrequencyResult(thresholdFound ? Results.Pass : Results.Fail, level, this.targetFrequency, this.speakerSide));

            if (!thresholdFound && this.noResponseBehaviour == NoResponseBahaviour.StopTest)
            {
                return Result<TestResult, TestError>.Failed(testResult, new TestError(Results.NoResponse.ToString()));
            }

            return Result<TestResult, TestError>.Succeeded(testResult);
        }

        /// <summary>
        /// Detaches the step from the controller, the response services and the noise behaviour.
        /// </summary>
        public void UnsubscribeFromEvents()
        {
            if (this.autoTestController != null)
            {
                this.autoTestController.StopRequested -= this.Controller_StopRequested;
                this.autoTestController.PauseRequested -= this.Controller_PauseRequested;
                this.autoTestController.ResumeRequested -= this.Controller_ResumeRequested;
                this.autoTestController.RestartFrequencyRequested -= this.Controller_RestartFrequencyRequested;
            }

            foreach (var patientResponseService in this.patientResponseServices)
            {
                patientResponseService.IsPatientButtonPressedChanged -= this.PatientButtonPressedChanged;
            }

            if (this.noiseBehaviour != null)
            {
                this.noiseBehaviour.NoiseLimitExceededChanged -= this.NoiseLimitExceededChanged;
            }
        }

        /// <summary>
        /// Caps the maximum level at the headphone limit for this frequency, read from the first
        /// channel; an unknown frequency or a disconnected device leaves no cap.
        /// </summary>
        internal void AddHeadphonesRange(int freq, IDevice device)
        {
            if (device.IsConnected)
            {
                var headphonesRange = TeslaIntegration.Connection.HeadphonesRangeProvider.GetRange(device.Channels[0]);

                if (headphonesRange.ContainsKey((uint)freq))
                {
                    this.headphonesMaxLevel = (float)headphonesRange[(uint)freq];
                }
            }
        }

        internal void AddPatientResponseService(IPatientResponseService patientResponseService)
        {
            this.patientResponseServices.Add(patientResponseService);
            patientResponseService.IsPatientButtonPressedChanged += this.PatientButtonPressedChanged;
        }

        internal void SetAutoTestDelayer(IAutoTestTaskDelayer autoTestTaskDelayer)
        {
            this.autoTestTaskDelayer = autoTestTaskDelayer;
        }

        internal void SetController(AutoTestController autoTestController)
        {
            this.autoTestController = autoTestController;
            this.autoTestController.StopRequested += this.Controller_StopRequested;
            this.autoTestController.PauseRequested += this.Controller_PauseRequested;
            this.autoTestController.ResumeRequested += this.Controller_ResumeRequested;
            this.autoTestController.RestartFrequencyRequested += this.Controller_RestartFrequencyRequested;
        }

        internal void SetIndex(int index)
        {
            this.StepIndex = index;
        }

        internal void SetMaxLevel(short maxLevel)
        {
            this.maxLevel = maxLevel;
        }

        internal void SetMinimalThreshold(short minimalThreshold)
        {
            this.minimalThreshold = minimalThreshold;
        }

        internal void SetMonitor(FrequencyStepMonitor frequencyStepMonitor)
        {
            this.frequencyStepMonitor = frequencyStepMonitor;
        }

        internal void SetNoiseBehaviour(PauseAndRestartFrequencyOnNoiseLimitExceeded noiseBehaviour)
        {
            this.noiseBehaviour = noiseBehaviour;
        }

        internal void SetNoResponseBehaviour(NoResponseBahaviour noResponseBehaviour)
        {
            this.noResponseBehaviour = noResponseBehaviour;
        }

        internal void SetPauseOnTooMuchNoise(bool pauseOnTooMuchNoise)
        {
            this.pauseOnTooMuchNoise = pauseOnTooMuchNoise;
        }

        internal void SetPulseTone(bool pulseTone)
        {
            this.pulseTone = pulseTone;
        }

        internal void SetRepeatLimit(int repeatLimit)
        {
            this.repeatLimit = repeatLimit;
        }

        internal void SetStepLevel(int stepLevel)
        {
            this.stepLevel = stepLevel;
        }

        internal void SetTestStartingLevel(short testStartingLevel)
        {
            this.testStartingLevel = testStartingLevel;
        }

        internal void SetupStep(int targetFrequency, IDevice device, IDeviceChannel deviceChannel, SpeakerSide speakerSide)
        {
            this.targetFrequency = targetFrequency;
            this.deviceChannel = deviceChannel;
            this.speakerSide = speakerSide;
        }

        internal void SetWhTestMethod((int totalRequired, int hitsRequired) whTestMethod)
        {
            this.whTestMethod = whTestMethod;
        }

        private float MaximumLevel => Math.Min(this.maxLevel, this.headphonesMaxLevel ?? this.maxLevel);

        private void Controller_PauseRequested(object sender, EventArgs e)
        {
            this.PauseStep(PauseSource.Controller);
        }

        private void Controller_RestartFrequencyRequested(object sender, EventArgs e)
        {
            this.ResumeStep(PauseSource.Controller, true);
        }

        private void Controller_ResumeRequested(object sender, EventArgs e)
        {
            this.ResumeStep(PauseSource.Controller, false);
        }

        private void Controller_StopRequested(object sender, EventArgs e)
        {
            lock (this.stateLock)
            {
                this.stopped = true;
                this.runCancellation.Cancel();
                this.notPaused.Set();
            }

            this.deviceChannel.StopTone();

            if (this.frequencyStepMonitor != null)
            {
                this.frequencyStepMonitor.CurrentSpeakerSide = SpeakerSide.None;
                this.frequencyStepMonitor.IsAcceptableNoiseLimitExceeded = false;
            }
        }

        private void NoiseLimitExceededChanged()
        {
            bool exceeded = this.noiseBehaviour.NoiseLimitExceeded;
            if (exceeded)
            {
                this.PauseStep(PauseSource.NoiseLimitExceeded);
            }
            else
            {
                this.ResumeStep(PauseSource.NoiseLimitExceeded, false);
            }

            if (this.frequencyStepMonitor != null)
            {
                this.frequencyStepMonitor.IsAcceptableNoiseLimitExceeded = exceeded;
            }
        }

        private void PatientButtonPressedChanged(object sender, PatientButtonChangedArgs e)
        {
            if (e.IsPressed)
            {
                this.responded = true;
            }
        }

        /// <summary>
        /// Each source pauses once; the tone stops at once and the tone being presented does not
        /// count.
        /// </summary>
        private void PauseStep(PauseSource source)
        {
            lock (this.stateLock)
            {
                if (!this.currentPauseSources.Add(source))
                {
                    return;
                }

                this.notPaused.Reset();
                this.runCancellation.Cancel();
            }

            this.deviceChannel.StopTone();
        }

        /// <summary>
        /// Presents one tone and waits for the answer; true when the patient pressed the button
        /// during the tone or the pause after it, null when a pause, a restart or a stop broke in.
        /// </summary>
        private bool? Present(float level, CancellationToken cancellationToken)
        {
            this.responded = false;
            try
            {
                this.deviceChannel.PlayTone(this.targetFrequency, level, this.speakerSide);
                this.autoTestTaskDelayer.Delay(TimeSpan.FromMilliseconds(this.toneTime), cancellationToken).Wait();
                this.deviceChannel.StopTone();
                this.autoTestTaskDelayer.Delay(TimeSpan.FromMilliseconds(this.tonePauseTime), cancellationToken).Wait();
            }
            catch (AggregateException e) when (e.InnerException is OperationCanceledException)
            {
                return null;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            return this.responded;
        }

        /// <summary>
        /// Continues when no pause source is left. A resume from a noise pause, and a restart
        /// request, start the frequency again; a resume from the operator's pause does too, since
        /// the tone it broke off does not count.
        /// </summary>
        private void ResumeStep(PauseSource source, bool restartWhenNotPaused)
        {
            lock (this.stateLock)
            {
                bool wasPaused = this.currentPauseSources.Remove(source);
                if (this.currentPauseSources.Count > 0 || (!wasPaused && !restartWhenNotPaused))
                {
                    return;
                }

                this.restartRequested = true;
                this.runCancellation.Cancel();
                this.notPaused.Set();
            }
        }

        /// <summary>
        /// One pass over the frequency from the starting level. True with the threshold when the
        /// WH rule is met; false with the last level on no response at the maximum, on responses
        /// too far apart, or when a stop or a restart broke in.
        /// </summary>
        private bool RunFrequency(out float level)
        {
            var calculator = new ComputerResultCalculator(new ComputerTestSettings
            {
                MaxAttempts = this.whTestMethod.totalRequired,
                MinSuccessAttempts = this.whTestMethod.hitsRequired,
                ResponseRange = ComputerTestSettings.GetDefaultSettings().ResponseRange
            });
            var ascendingResponses = new Stack<CurrentSound>();
            float maximumLevel = this.MaximumLevel;
            level = Math.Max(Math.Min(this.testStartingLevel, maximumLevel), this.minimalThreshold);
            bool lastHeard = true;

            while (true)
            {
                this.notPaused.Wait();
                CancellationToken cancellationToken;
                lock (this.stateLock)
                {
                    if (this.stopped || this.restartRequested)
                    {
                        return false;
                    }

                    if (this.runCancellation.IsCancellationRequested)
                    {
                        this.runCancellation = new CancellationTokenSource();
                    }

                    cancellationToken = this.runCancellation.Token;
                }

                if (this.frequencyStepMonitor != null)
                {
                    this.frequencyStepMonitor.CurrentLevel = level;
                }

                bool? heard = this.Present(level, cancellationToken);
                if (heard == null)
                {
                    continue;
                }

                if (!lastHeard || level <= this.minimalThreshold)
                {
                    ascendingResponses.Push(new CurrentSound(level, heard.Value, this.targetFrequency, this.speakerSide));
                    ResultType? resultType = calculator.GetResult(ascendingResponses, out float? threshold);
                    if (resultType == ResultType.SoundLevel)
                    {
                        level = threshold.Value;
                        return true;
                    }

                    if (resultType != null)
                    {
                        return false;
                    }
                }

                if (!heard.Value && level >= maximumLevel)
                {
                    return false;
                }

                lastHeard = heard.Value;
                level = heard.Value
                    ? Math.Max(level - 2 * this.stepLevel, this.minimalThreshold)
                    : Math.Min(level + this.stepLevel, maximumLevel);
            }
        }
    }
}
