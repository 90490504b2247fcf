/*
 * Runs an adaptive tracking test at one frequency and side. Pulsed tones move down by stepLevel
 * after each presentation with the patient button held and up otherwise, until the result
 * calculator gives a threshold, a run of presentations stays at minLevel, or the level reaches
 * maxLevel. Process blocks while DoStepAsync runs the loop on a worker task. Controller, button
 * and noise events arrive on other threads. They share state with the loop through flags, the
 * response stack, a ManualResetEvent that pauses it and a CancellationTokenSource that ends or
 * restarts a run. Configuration is read while Process runs, so setup calls belong before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.Common.TestRunner;
using MoreLinq;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools
{
    public class BekesyFrequencyStep : BaseTestStep<TestResult, TestError>
    {
        #region Constructors

        #endregion

        #region Private and Protected Fields

        /// <summary>
        /// Active pause reasons. The loop stays blocked until every source that paused it has
        /// resumed, and a repeated pause from the same source changes nothing.
        /// </summary>
        private readonly HashSet<PauseSource> currentPauseSources = new HashSet<PauseSource>();
        /// <summary>
        /// Starts signaled so the loop runs at once; Reset blocks it at the next WaitOne and Set
        /// releases it.
        /// </summary>
        private readonly ManualResetEvent manualResetEvent = new ManualResetEvent(true);
        /// <summary>
        /// Every presented sound, newest on top, so enumeration yields newest first; the whole
        /// stack is handed to the result calculator.
        /// </summary>
        private readonly Stack<CurrentSound> responses = new Stack<CurrentSound>();
        private AutoTestController autoTestController;

        private IAutoTestTaskDelayer autoTestTaskDelayer;
        /// <summary>
        /// Level of the next tone, moved by stepLevel and clamped to minLevel..maxLevel after each
        /// presentation.
        /// </summary>
        private float currentSoundLevel = 10f;
        private CancellationTokenSource cancellationTokenSource;
        private CurrentSound currentSound;
        private IDeviceChannel deviceChannel;
        private FrequencyResult frequencyResult;
        private FrequencyStepMonitor frequencyStepMonitor;
        private bool isStepEnded;
        /// <summary>
        /// Reaching this level ends the step with NoResponse; AddHeadphonesRange can replace it per
        /// frequency.
        /// </summary>
        private float maxLevel = 100f;
        private float minLevel = -20f;
        private PauseAndRestartFrequencyOnNoiseLimitExceeded noiseBehaviour;
        private IPatientResponseService patientResponseService;
        private bool pauseOnTooMuchNoise;
        /// <summary>
        /// Written from the button event thread. responsePressed is true while the button is held,
        /// and responseReleased is set once per release and cleared when the loop consumes it.
        /// </summary>
        private bool responsePressed;
        private bool responseReleased;
        /// <summary>
        /// Length of the run of consecutive presentations at minLevel that ends the step early.
        /// </summary>
        private int reversals = 5;
        private IResultCalculator resultCalculator;
        /// <summary>
        /// Set by ResumeStep so the next run starts at startSoundLevel instead of a level derived
        /// from earlier results.
        /// </summary>
        private bool resumePressed;
        private SpeakerSide speakerSide;
        private bool stopWhenNoResponse;
        private int targetFrequency;
        private Task taskHandler;
        private TestResult testResult;
        private float startSoundLevel = 10f;
        private float stepLevel = 2.5f;
        /// <summary>
        /// Passed to the device as the single pulse time; stored as ushort, so values must fit
        /// 0..65535.
        /// </summary>
        private ushort stepSoundTime = 500;
        /// <summary>
        /// Milliseconds waited per presentation before the button state is read.
        /// </summary>
        private int stepTotalTime = 1000;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Blocks the caller until the step ends. A resume cancels the running task without ending
        /// the step, so the loop starts a fresh task with a new token until isStepEnded is set. A
        /// run that throws ends the step without a result.
        /// </summary>
        public override Result<TestResult, TestError> Process(TestResult testResult)
        {
            this.testResult = testResult;

            do
            {
                // A fresh source per run is needed because a resume cancels the previous one, and
                // a canceled source stays canceled.
                this.cancellationTokenSource = new CancellationTokenSource();
                this.taskHandler = Task.Run(() => this.DoStepAsync(this.cancellationTokenSource.Token),
                                            this.cancellationTokenSource.Token);
                // WaitAny, unlike Wait, does not rethrow a faulted task's exception, so the loop
                // condition checks IsFaulted instead.
                Task.WaitAny(this.taskHandler);
            }
            while (!this.isStepEnded && !this.taskHandler.IsFaulted);

            taskHandler.Dispose();
            // Silences the channel however the loop ended, including a fault during a tone.
            this.deviceChannel.StopTone();

            // Only FinishStep sets frequencyResult, so a stop before it or a fault leaves it null
            // and the step fails with an empty message.
            if (this.frequencyResult != null)
            {
                this.testResult.AddResult(this.frequencyResult);

                // A NoResponse result is still added to the test result; only the return value
                // depends on stopWhenNoResponse.
                if (this.frequencyResult.Result == Results.NoResponse
                    && this.stopWhenNoResponse)
                {
                    return Result<TestResult, TestError>.Failed(new TestError("NO RESPONSE"));
                }

                return Result<TestResult, TestError>.Succeeded(testResult);
            }

            return Result<TestResult, TestError>.Failed(new TestError(string.Empty));
        }

        #endregion

        /// <summary>
        /// Looks up the range table of the device's first channel and, if the frequency is listed,
        /// replaces maxLevel with that value. A disconnected device or an unlisted frequency keeps
        /// the current maximum.
        /// </summary>
        internal void AddHeadphonesRange(int freq, IDevice device)
        {
            if (device.IsConnected)
            {
                var headphonesRange = TeslaIntegration.Connection.HeadphonesRangeProvider.GetRange(device.Channels[0]);

                if (headphonesRange.ContainsKey((uint)freq))
                {
                    this.SetMaximumLevel(Convert.ToInt32(headphonesRange[(uint)freq]));
                }
            }
        }

        /// <summary>
        /// The handler only sets flags, which DoStepAsync reads at the end of each presentation.
        /// </summary>
        internal void AddPatientResponseService(IPatientResponseService patientResponseService)
        {
            this.patientResponseService = patientResponseService;
            this.patientResponseService.IsPatientButtonPressedChanged += this.PatientButtonPressedChanged;
        }

        internal void SetAutoTestDelayer(IAutoTestTaskDelayer autoTestTaskDelayer)
        {
            this.autoTestTaskDelayer = autoTestTaskDelayer;
        }

        internal void SetCalculator(IResultCalculator resultCalculator)
        {
            this.resultCalculator = resultCalculator;
        }

        /// <summary>
        /// Controller calls reach the step through these handlers on the caller's thread,
        /// concurrently with the running loop.
        /// </summary>
        internal void SetController(AutoTestController autoTestController)
        {
            this.autoTestController = autoTestController;
            this.autoTestController.StopRequested += this.Controller_StopRequested;
            this.autoTestController.PauseRequested += this.Controller_PauseRequested;
            this.autoTestController.ResumeRequested += this.Controller_ResumeRequested;
        }

        internal void SetMinLevel(float minLevel)
        {
            this.minLevel = minLevel;
        }

        internal void SetMonitor(FrequencyStepMonitor frequencyStepMonitor)
        {
            this.frequencyStepMonitor = frequencyStepMonitor;
        }

        internal void SetNoiseBehaviour(PauseAndRestartFrequencyOnNoiseLimitExceeded noiseBehaviour)
        {
            this.noiseBehaviour = noiseBehaviour;
        }

        internal void SetPauseOnTooMuchNoise(bool pauseOnTooMuchNoise)
        {
            this.pauseOnTooMuchNoise = pauseOnTooMuchNoise;
        }

        internal void SetReversals(int reversals)
        {
            this.reversals = reversals;
        }

        internal void SetStartLevel(float startSoundLevel)
        {
            this.startSoundLevel = startSoundLevel;
        }

        internal void SetStepLevel(float stepLevel)
        {
            this.stepLevel = stepLevel;
        }

        internal void SetStepSoundTime(int stepSoundTime)
        {
            this.stepSoundTime = (ushort)stepSoundTime;
        }

        internal void SetStepTotalTime(int stepTotalTime)
        {
            this.stepTotalTime = stepTotalTime;
        }

        internal void SetStopTestWhenNoResponse(bool stopWhenNoResponse)
        {
            this.stopWhenNoResponse = stopWhenNoResponse;
        }

        /// <summary>
        /// Frequency and side go into every CurrentSound and FrequencyResult; the channel receives
        /// the tones and speaker settings.
        /// </summary>
        internal void SetupStep(int targetFrequency, IDeviceChannel deviceChannel, SpeakerSide speakerSide)
        {
            this.targetFrequency = targetFrequency;
            this.deviceChannel = deviceChannel;
            this.speakerSide = speakerSide;
        }

        /// <summary>
        /// Ends the step with Tone when the button is held at the floor and the history contains,
        /// anywhere, at least reversals consecutive presentations at exactly minLevel. Reverse puts
        /// the stack in presentation order before GroupAdjacent splits it into runs of equal level.
        /// For example, with minLevel -20 and reversals 5, the levels -17.5, -20, -20, -20, -20,
        /// -20 form a run of five and finish at -20. Exact float equality holds because clamping
        /// assigns minLevel itself.
        /// </summary>
        private void CheckMinimumLevelResponse()
        {
            if (this.responsePressed && this.currentSoundLevel <= this.minLevel)
            {
                var hasEqualReveralResponses = this.responses.Reverse()
                                                   .GroupAdjacent(response => response.Level)
                                                   .Where(x => x.Key == this.minLevel && !(x.Count() < this.reversals))
                                                   .Any();

                if (hasEqualReveralResponses)
                {
                    this.FinishStep(Results.Tone, this.currentSoundLevel);
                }
            }
        }

        private void Controller_PauseRequested(object sender, EventArgs e)
        {
            this.PauseStep(PauseSource.Controller);
        }

        private void Controller_ResumeRequested(object sender, EventArgs e)
        {
            this.ResumeStep(PauseSource.Controller);
        }

        private void Controller_StopRequested(object sender, EventArgs e)
        {
            this.StopStep();
        }

        /// <summary>
        /// One run of the presentation loop; Process starts a new run after each resume cancels the
        /// current one. noiseBehaviour, deviceChannel, autoTestTaskDelayer and resultCalculator are
        /// used without null checks, so they must be set.
        /// </summary>
        private async Task DoStepAsync(CancellationToken cancellationToken)
        {
            if (this.pauseOnTooMuchNoise)
            {
                // Subscribed per run and removed once the loop exits normally, so restarted runs
                // do not accumulate handlers.
                this.noiseBehaviour.NoiseLimitExceededChanged += this.NoiseLimitExceededChanged;
            }

            this.SetStepDefaults();

            // Noise already over the limit at start is registered as a pause reason before the
            // first tone.
            if (this.noiseBehaviour.NoiseLimitExceeded && this.pauseOnTooMuchNoise)
            {
                this.PauseStep(PauseSource.NoiseLimitExceeded);
            }

            if (this.frequencyStepMonitor != null)
            {
                this.frequencyStepMonitor.IsAcceptableNoiseLimitExceeded = this.noiseBehaviour.NoiseLimitExceeded;
                this.frequencyStepMonitor.CurrentFrequency = targetFrequency;
                this.frequencyStepMonitor.CurrentSpeakerSide = speakerSide;
            }
            // Start level after a resume, otherwise one derived from the previous result.
            this.SetStartLevel();

            while (!cancellationToken.IsCancellationRequested)
            {
                // Blocks while paused. Stop and resume both cancel before setting the event, so
                // the check below sees the cancellation and leaves the loop.
                this.manualResetEvent.WaitOne();

                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                if (this.frequencyStepMonitor != null)
                {
                    this.frequencyStepMonitor.CurrentLevel = this.currentSoundLevel;
                }

                // Rises are clamped with Math.Min, so this fires once the level equals maxLevel.
                // For example, with start 10, step 2.5 and max 100, 36 presentations without a
                // response reach 100 and the next iteration records NoResponse at 100. FinishStep
                // cancels the token, so the loop leaves at its next cancellation check.
                if (this.currentSoundLevel >= this.maxLevel)
                {
                    this.FinishStep(Results.NoResponse, this.currentSoundLevel);
                }

                // HasResponse starts false and is filled in after the interval.
                this.currentSound = new CurrentSound(currentSoundLevel,
                                                     false,
                                                     this.targetFrequency,
                                                     this.speakerSide);
                this.deviceChannel.PlayTone(this.currentSound.Frequency,
                                            this.currentSound.Level,
                                            this.speakerSide);
                // The whole presentation lasts stepTotalTime milliseconds, and the delayer
                // receives the run's token.
                await this.autoTestTaskDelayer.Delay(TimeSpan.FromMilliseconds(this.stepTotalTime),
                                                     cancellationToken);
                this.deviceChannel.StopTone();

                // A pause during the tone holds the loop here before anything is recorded. A later
                // resume cancels first, so the interrupted presentation is discarded.
                this.manualResetEvent.WaitOne();

                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                // The response is whether the button is still held when the interval ends.
                this.currentSound.HasResponse = this.responsePressed;
                this.responses.Push(this.currentSound);

                // For example, with step 2.5 a held button turns 10 into 7.5 and a free one turns
                // it into 12.5. At minLevel -20 a held button keeps -20.
                if (this.responsePressed)
                {
                    this.currentSoundLevel = Math.Max(this.currentSoundLevel - this.stepLevel, this.minLevel);
                }
                else
                {
                    this.currentSoundLevel = Math.Min(this.currentSoundLevel + this.stepLevel, this.maxLevel);
                }

                this.CheckMinimumLevelResponse();

                // A release after a press asks the calculator for a threshold from the whole
                // history. The flag is cleared first, so each release is tried once.
                if (this.responseReleased)
                {
                    this.responseReleased = false;
                    float? stepResponse;

                    if (this.resultCalculator.TryGetResult(this.responses, out stepResponse))
                    {
                        this.FinishStep(Results.Tone, stepResponse.Value);
                    }
                }
            }

            if (this.pauseOnTooMuchNoise)
            {
                this.noiseBehaviour.NoiseLimitExceededChanged -= this.NoiseLimitExceededChanged;
            }
        }

        /// <summary>
        /// Stores the result before setting isStepEnded, so Process finds it once the task ends.
        /// Cancelling stops the current run, and isStepEnded keeps Process from starting another.
        /// </summary>
        private void FinishStep(Results result, float level)
        {
            this.frequencyResult = new FrequencyResult(result, level, targetFrequency, speakerSide);
            this.cancellationTokenSource.Cancel();
            this.deviceChannel.StopTone();
            this.isStepEnded = true;
        }

        /// <summary>
        /// Writes the monitor without a null check, so a monitor must be set. Dropping back under
        /// the limit goes through ResumeStep, which restarts the run from the start level.
        /// </summary>
        private void NoiseLimitExceededChanged()
        {
            if (noiseBehaviour.NoiseLimitExceeded)
            {
                this.PauseStep(PauseSource.NoiseLimitExceeded);
                this.frequencyStepMonitor.IsAcceptableNoiseLimitExceeded = true;
            }
            else
            {
                this.ResumeStep(PauseSource.NoiseLimitExceeded);
                this.frequencyStepMonitor.IsAcceptableNoiseLimitExceeded = false;
            }
        }

        /// <summary>
        /// A release counts only after a recorded press, so a release without a press does nothing;
        /// a press while already pressed just keeps the flag set.
        /// </summary>
        private void PatientButtonPressedChanged(object sender, PatientButtonChangedArgs e)
        {
            if (e.IsPressed)
            {
                this.responsePressed = e.IsPressed;
            }
            else if (!e.IsPressed && this.responsePressed)
            {
                this.responseReleased = true;
                this.responsePressed = false;
            }
        }

        /// <summary>
        /// A source already in the set changes nothing. Otherwise the pause acts only while a run
        /// is active: Reset makes the loop block at its next WaitOne and the tone stops at once.
        /// WaitingForActivation is accepted because a Task.Run task wrapping an async method
        /// reports that status while the method is still running.
        /// </summary>
        private void PauseStep(PauseSource source)
        {
            if (!this.currentPauseSources.Contains(source))
            {
                this.currentPauseSources.Add(source);

                if (this.taskHandler != null)
                {
                    if (this.taskHandler.Status == TaskStatus.Running
                        || this.taskHandler.Status == TaskStatus.WaitingForActivation)
                    {
                        this.manualResetEvent.Reset();
                        this.deviceChannel.StopTone();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the source, then restarts only when no pause reason remains and a run is active,
        /// even if this source was never recorded. Cancel comes before Set so the woken loop sees
        /// cancellation and exits. Process then starts a new run, which begins at startSoundLevel
        /// with an empty history because resumePressed is set and responses are cleared. Writes the
        /// monitor without a null check.
        /// </summary>
        private void ResumeStep(PauseSource resumeSource)
        {
            if (this.currentPauseSources.Contains(resumeSource))
            {
                this.currentPauseSources.Remove(resumeSource);
            }

            if (!this.currentPauseSources.Any() && this.taskHandler != null)
            {
                if (this.taskHandler.Status == TaskStatus.Running
                    || this.taskHandler.Status == TaskStatus.WaitingForActivation)
                {
                    this.resumePressed = true;
                    this.frequencyStepMonitor.CurrentLevel = startSoundLevel;
                    this.responses.Clear();
                    this.cancellationTokenSource.Cancel();
                    this.manualResetEvent.Set();
                }
            }
        }

        private void SetMaximumLevel(int maximumLevel)
        {
            this.maxLevel = maximumLevel;
        }

        /// <summary>
        /// With no earlier results, or when the last result is on another side or at exactly
        /// minLevel, the start is startSoundLevel. A NoResponse on the same side leaves
        /// currentSoundLevel unchanged.
        /// </summary>
        private void SetStartLevel()
        {
            if (this.resumePressed)
            {
                this.currentSoundLevel = this.startSoundLevel;
                this.resumePressed = false;
            }
            else
            {
                if (this.testResult.Results != null
                    && this.testResult.Results.Any())
                {
                    var lastResult = this.testResult.Results.Last();

                    if (lastResult.SpeakerSide != this.speakerSide
                        || lastResult.SoundLevel == this.minLevel)
                    {
                        this.currentSoundLevel = this.startSoundLevel;
                    }
                    else if (lastResult.Result == Results.Tone)
                    {
                        // Starts a Tone result on the grid of stepLevel. For example, with step
                        // 2.5, 37.3 gives about 35 and -7.3 gives about -5, since % keeps the sign
                        // of the dividend.
                        this.currentSoundLevel = lastResult.SoundLevel - lastResult.SoundLevel % this.stepLevel;
                    }
                }
                else
                {
                    this.currentSoundLevel = this.startSoundLevel;
                }
            }
        }

        /// <summary>
        /// Applied at the start of every run: output side, pulsed tone switching and pulse length.
        /// </summary>
        private void SetStepDefaults()
        {
            this.deviceChannel.SetOutputSpeaker(this.speakerSide);
            this.deviceChannel.SetToneSwitchType(ToneSwitchType.Pulse);
            this.deviceChannel.SetSinglePulseTime(this.stepSoundTime);
        }

        /// <summary>
        /// Acts only while a run is active. isStepEnded is set so Process starts no further run,
        /// and Set releases a paused loop so it can see the cancellation. Unless FinishStep already
        /// stored a result, Process then fails with an empty message. Writes the monitor without a
        /// null check.
        /// </summary>
        private void StopStep()
        {
            if (this.taskHandler != null)
            {
                if (this.taskHandler.Status == TaskStatus.Running
                    || this.taskHandler.Status == TaskStatus.WaitingForActivation)
                {
                    this.isStepEnded = true;
                    this.cancellationTokenSource.Cancel();
                    this.frequencyStepMonitor.CurrentSpeakerSide = SpeakerSide.None;
                    this.frequencyStepMonitor.IsAcceptableNoiseLimitExceeded = false;
                    this.responses.Clear();
                    this.manualResetEvent.Set();
                    this.deviceChannel.StopTone();
                }
            }
        }
    }
}
