/*
 * Runs one automatic test session on the connected device and drives the screen that shows its
 * progress. When the view becomes active, it resets the display, reads the settings, connects to
 * the device and checks its firmware. It then subscribes to events and starts a background thread,
 * which builds the test, waits until room noise is acceptable and runs the test through Runner.
 * Room-sound updates from the device feed the average volume and ValidateRoomSound. That method
 * pauses the test and holds the start gate while the noise is above the limit, and restarts the
 * current frequency when it drops. FinalizeTest runs once per activation, from the thread's
 * finally block or on deactivation. It stores the staging test and then navigates forward,
 * navigates back, or shows an error and returns to the start view after a delay.
 */
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.Tools;
using ObdeVex.Common.TestRunner;
using ObdeVex.Domain;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Tools;
using ObdeVex.Modules.Kiosk.ViewModels.PatientForm;
using Prism.Commands;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TeslaIntegration;
using TeslaIntegration.Connection;
using TeslaIntegration.Interfaces;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class TestViewModel : BaseViewModel
    {
        /// <summary>
        /// Setting value that means noise checking is off; UpdateFromSettings compares the
        /// configured limit against it.
        /// </summary>
        private const double acceptableNoiseLimitOff = double.PositiveInfinity;
        /// <summary>
        /// 10000 ms, so an error message stays visible for 10 seconds before the view returns to
        /// the start screen.
        /// </summary>
        private const short changeToStartViewOnErrorMessageDelayMiliseconds = 10000;
        private readonly AutomaticTestProvider automaticTestProvider;
        private readonly IAutoTestSettingService autoTestSettingService;
        private readonly KioskStagingTestProvider kioskStagingTestProvider;
        private readonly IPatientResponseService patientResponseService;
        private readonly Runner runner = new Runner();
        private readonly TestDeviceService teslaDeviceService;
        private readonly ITestProgressWatcher testProgressWatcher;
        /// <summary>
        /// Start gate for TestingThread: it begins signaled and is auto-reset, so each successful
        /// WaitOne consumes the signal. ValidateRoomSound sets it when the room is quiet and resets
        /// it when the room is too noisy.
        /// </summary>
        private readonly EventWaitHandle notTooNoisy = new EventWaitHandle(true, EventResetMode.AutoReset);
        /// <summary>
        /// Static, so only one test run at a time can hold the lock across all instances of this
        /// view model in the process.
        /// </summary>
        private static Object TestExecutionLock = new Object();
        private string additionalMessage;
        private AverageVolumeLevelCalculator averageVolumeLevelCalculator;
        private ICommand back;
        private int backId;
        private bool buttonClicked;
        /// <summary>
        /// Token taken from cts for the 2-second noise back-off task; cancelling cts (for example
        /// from the Back popup) stops that task.
        /// </summary>
        private CancellationToken cancelToken;
        private AutoTestController controller;
        private CorruptedFirmwareChecker corruptedFirmwareChecker;
        private CancellationTokenSource cts;
        private int currentProgressBarLevel;
        private string decisionPopupContinueSessionText;
        private string decisionPopupLeaveSessionText;
        private string decisionPopupText;
        private Ear ear;
        /// <summary>
        /// Source for the delayed return to the start view. CancelChangingToStartViewAfterDelay
        /// replaces it after cancelling, so a later error can schedule a new delay.
        /// </summary>
        private CancellationTokenSource changeToStartViewTokenSource = new CancellationTokenSource();
        private int endTestScreenId;
        /// <summary>
        /// Makes FinalizeTest run only once per activation; IsActiveChanged clears it before
        /// starting a new test.
        /// </summary>
        private bool finalized;
        private int frequency;
        private IInactiveUserWatcher inactiveUserWatcher;
        /// <summary>
        /// Starts true so room-sound updates are ignored until activation clears it; it is also
        /// true during the 2-second back-off after noise is detected.
        /// </summary>
        private bool isRoomSoundBlocked = true;
        /// <summary>
        /// True while the last validation found a reading above the limit; this separates the first
        /// noisy reading from repeated ones.
        /// </summary>
        private bool isTooNoisy;
        /// <summary>
        /// False while TestingThread waits for a quiet room and true once the test runs; it chooses
        /// how ValidateRoomSound leaves the start gate.
        /// </summary>
        private bool isValidationNoiseStarted;
        private string leftEarText;
        private string mainText;

        private int maximumProgressBarLevel;

        private string noResponseMessage;
        private IPatientInformationService patientInformationService;
        private ICommand patientResponseButton;
        private string responseButtonText;
        private Result<TestResult, TestError> results;
        private string rightEarText;
        private bool showAdditionalMessage;
        private bool showpatientResponseButton;
        private bool showTestedFrequency;
        private IDevice teslaDevice;
        /// <summary>
        /// Set only after the noise gate passes; FinalizeTest skips all navigation while it is
        /// false.
        /// </summary>
        private bool testStarted;
        private Thread testThread;
        private AutomaticTestTools testTools;
        private string testIncompleteMessage;
        /// <summary>
        /// The configured limit truncated to a short, so a limit of 45.7 gives 45, and a reading of
        /// 45.5 then counts as too noisy.
        /// </summary>
        private double tooNoisyLevel;
        private string tooMuchNoiseMessage;
        /// <summary>
        /// Copied from results.IsSuccess after Runner.Run returns and passed to the staging test
        /// builder.
        /// </summary>
        private bool wasTestFinished;

        public TestViewModel(TestDeviceService teslaDeviceService,
            AutomaticTestProvider automaticTestProvider,
            IAutoTestSettingService autoTestSettingService,
            IPatientResponseService patientResponseService,
            ITestProgressWatcher testProgressWatcher,
            IInactiveUserWatcher inactiveUserWatcher,
            IPatientInformationService patientInformationService,
            CorruptedFirmwareChecker corruptedFirmwareChecker,
            KioskStagingTestProvider kioskStagingTestProvider,
            IPopupController popupController)
        {
            this.teslaDeviceService = teslaDeviceService;
            this.automaticTestProvider = automaticTestProvider;
            this.autoTestSettingService = autoTestSettingService;
            this.testProgressWatcher = testProgressWatcher;
            this.inactiveUserWatcher = inactiveUserWatcher;
            this.patientInformationService = patientInformationService;
            this.corruptedFirmwareChecker = corruptedFirmwareChecker;
            this.patientResponseService = patientResponseService;
            this.kioskStagingTestProvider = kioskStagingTestProvider;

            // Pauses the test and asks whether to leave. Yes stops the controller, cancels any
            // noise back-off task, aborts the test thread and requests view 0. No resumes the
            // test.
            Back = new DelegateCommand(() =>
            {
                controller?.PauseTest();

                popupController.Pop(new DecisionPopupViewModel(() =>
                        {
                            controller?.StopTest();

                            cts?.Cancel();
                            cts?.Dispose();
                            testThread?.Abort();

                            OnChangeViewRequest(new ChangeViewRequestEventsArgs(0));
                        },
                        () =>
                        {
                            controller?.ResumeTest();
                        })
                    { Text = DecisionPopupText, YesText = DecisionPopupLeaveSessionText, NoText = DecisionPopupContinueSessionText });
            });

            PatientResponseButton = new DelegateCommand<bool?>((t) =>
            {
                // The command parameter must be a non-null bool, because Value is read directly.
                patientResponseService.RaiseButtonPressedChangedEvent(t.Value);
            });
        }

        /// <summary>
        ///     This constructor is only for use in the xaml designer!
        /// </summary>
        public TestViewModel()
        {
        }

        public string AdditionalMessage
        {
            get => additionalMessage;
            set => SetProperty(ref additionalMessage, value);
        }

        public ICommand Back
        {
            get => back;
            set => SetProperty(ref back, value);
        }

        public int BackId
        {
            get => backId;
            set => SetProperty(ref backId, value);
        }

        public bool ButtonClicked
        {
            get => buttonClicked;
            set => SetProperty(ref buttonClicked, value);
        }

        public int CurrentProgressBarLevel
        {
            get => currentProgressBarLevel;
            set => SetProperty(ref currentProgressBarLevel, value);
        }

        public string DecisionPopupContinueSessionText
        {
            get => decisionPopupContinueSessionText;
            set => SetProperty(ref decisionPopupContinueSessionText, value);
        }

        public string DecisionPopupLeaveSessionText
        {
            get => decisionPopupLeaveSessionText;
            set => SetProperty(ref decisionPopupLeaveSessionText, value);
        }

        public string DecisionPopupText
        {
            get => decisionPopupText;
            set => SetProperty(ref decisionPopupText, value);
        }

        public Ear Ear
        {
            get => ear;
            set => SetProperty(ref ear, value);
        }

        public int ForwardId
        {
            get => endTestScreenId;
            set => SetProperty(ref endTestScreenId, value);
        }

        public int Frequency
        {
            get => frequency;
            set => SetProperty(ref frequency, value);
        }

        public bool IsCheckingNoiseLevel { get; private set; }

        public string LeftEarText
        {
            get => leftEarText;
            set => SetProperty(ref leftEarText, value);
        }

        public string MainText
        {
            get => mainText;
            set => SetProperty(ref mainText, value);
        }

        public int MaximumProgressBarLevel
        {
            get => maximumProgressBarLevel;
            set => SetProperty(ref maximumProgressBarLevel, value);
        }

        /// <summary>
        /// Plain field setter with no change notification; the value is read only when
        /// ShowErrorMessage runs.
        /// </summary>
        public string NoResponseMessage
        {
            get => noResponseMessage;
            set => noResponseMessage = value;
        }

        public ICommand PatientResponseButton
        {
            get => patientResponseButton;
            set => SetProperty(ref patientResponseButton, value);
        }

        public IPrintoutViewProvider PrintoutViewProvider { get; }

        public string ResponseButtonText
        {
            get => responseButtonText;
            set => SetProperty(ref responseButtonText, value);
        }

        public string RightEarText
        {
            get => rightEarText;
            set => SetProperty(ref rightEarText, value);
        }

        public bool ShowAdditionalMessage
        {
            get => showAdditionalMessage;
            set => SetProperty(ref showAdditionalMessage, value);
        }

        public bool ShowPatientResponseButton
        {
            get => showpatientResponseButton;
            set => SetProperty(ref showpatientResponseButton, value);
        }

        public bool ShowTestedFrequency
        {
            get => showTestedFrequency;
            set => SetProperty(ref showTestedFrequency, value);
        }

        public string TestIncompleteMessage
        {
            get => testIncompleteMessage;
            set => testIncompleteMessage = value;
        }

        public string TooMuchNoiseMessage
        {
            get => tooMuchNoiseMessage;
            set => tooMuchNoiseMessage = value;
        }

        /// <summary>
        /// Activation resets the display, connects and starts the test thread; deactivation
        /// finalizes the test and cancels any pending return to the start view.
        /// </summary>
        protected override void IsActiveChanged()
        {
            if (IsActive)
            {
                testStarted = false;
                CurrentProgressBarLevel = 0;
                Ear = Ear.Both;
                Frequency = 0;
                // Settings are read first, so IsCheckingNoiseLevel and tooNoisyLevel are current
                // before any room-sound update is validated.
                UpdateFromSettings();
                MaximumProgressBarLevel = testProgressWatcher.TotalStepsCount;
                // Inactivity timing is stopped during the test and restarted in FinalizeTest.
                inactiveUserWatcher.StopWatcher();

                // If the device is not connected or its firmware check fails, activation ends
                // here, with no event subscriptions and no test thread.
                if (!TryConnectToDevice())
                {
                    return;
                }

                if (corruptedFirmwareChecker.IsFirmwareCorrupted(teslaDevice))
                {
                    return;
                }

                // Subscriptions come before the per-session reset below; room-sound updates
                // already reach OnRoomSoundChanged but are dropped while isRoomSoundBlocked is
                // true.
                SubscribeToEvents();

                finalized = false;
                results = null;
                testTools = default;
                ButtonClicked = false;
                averageVolumeLevelCalculator = new AverageVolumeLevelCalculator();
                ShowAdditionalMessage = false;
                // From here on, room-sound readings are averaged and validated.
                isRoomSoundBlocked = false;
                isTooNoisy = false;
                wasTestFinished = false;

                // A background thread, so a running test does not keep the process alive on exit.
                testThread = new Thread(() =>
                {
                    TestingThread();
                })
                { IsBackground = true };
                testThread.Start();
            }
            else
            {
                // FinalizeTest returns at once if the test thread already finalized this session.
                FinalizeTest();
                CancelChangingToStartViewAfterDelay();
            }
        }

        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        protected override void OnChangeViewRequest(ChangeViewRequestEventsArgs e)
        {
            base.OnChangeViewRequest(e);
        }

        /// <summary>
        /// A cancelled CancellationTokenSource cannot be reused, so it is cancelled, disposed and
        /// replaced.
        /// </summary>
        private void CancelChangingToStartViewAfterDelay()
        {
            changeToStartViewTokenSource.Cancel();
            changeToStartViewTokenSource.Dispose();
            changeToStartViewTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// The token is captured when the task is scheduled. A cancel within the 10 seconds makes
        /// the task end by throwing instead of navigating. The second check narrows the window
        /// between the IsActive test and the request.
        /// </summary>
        private void ChangeToStartViewIfActiveAfterDelay()
        {
            CancellationToken cancelChangingToStartViewToken = changeToStartViewTokenSource.Token;

            Task.Run(() =>
            {
                Task.Delay(changeToStartViewOnErrorMessageDelayMiliseconds).Wait();
                cancelChangingToStartViewToken.ThrowIfCancellationRequested();
                if (IsActive)
                {
                    cancelChangingToStartViewToken.ThrowIfCancellationRequested();
                    OnChangeViewRequest(new ChangeViewRequestEventsArgs(0));
                }
            }, cancelChangingToStartViewToken);
        }

        /// <summary>
        /// Called from the test thread's finally block and from deactivation; the finalized flag
        /// turns the second call into a no-op.
        /// </summary>
        private void FinalizeTest()
        {
            if (finalized)
            {
                return;
            }

            finalized = true;

            UnsubscribeFromEvents();

            inactiveUserWatcher.RestartWatcher();

            // The average is null if no calculator was created in this activation; results is null
            // if the test never ran.
            StagingTest test = kioskStagingTestProvider.BuildStagingTest(results, wasTestFinished, averageVolumeLevelCalculator?.GetAverage());

            patientInformationService.Test = test;

            // Without a started test the staging test is still stored, but nothing navigates.
            if (!testStarted)
            {
                return;
            }

            if (test.IsTestComplete)
            {
                // Incremented so the progress bar reaches its final step before moving to the next
                // screen.
                CurrentProgressBarLevel++;
                OnChangeViewRequest(new ChangeViewRequestEventsArgs(ForwardId));
            }
            else
            {
                // Null when there are no results or no failure; that case returns to BackId
                // without showing a message.
                string failureErrorMessage = results?.Failure?.GetErrorMessage();

                if (failureErrorMessage == null)
                {
                    OnChangeViewRequest(new ChangeViewRequestEventsArgs(BackId));

                    return;
                }

                ShowErrorMessage(failureErrorMessage);

                // The error stays on screen until the delay ends or the view is deactivated.
                ChangeToStartViewIfActiveAfterDelay();
            }
        }

        private void Monitor_CurrentSpeakerSideChanged(object sender, EventArgs e)
        {
            // The sender is assumed to be the FrequencyStepMonitor from the test tools.
            UpdateCurrentEar(((FrequencyStepMonitor)sender).CurrentSpeakerSide);
        }

        private void Monitor_FrequencyChanged(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                Frequency = ((FrequencyStepMonitor)sender).CurrentFrequency;
            }));
        }

        /// <summary>
        /// Raised on the test thread, so the bound property is updated through the UI dispatcher.
        /// </summary>
        private void Monitor_FrequencySet(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                Frequency = ((FrequencyStepMonitor)sender).CurrentFrequency;
            }));
        }

        private void OnGoToNextTestStep(object sender, EventArgs args)
        {
            // Mirrors the watcher's step number on the progress bar.
            CurrentProgressBarLevel = testProgressWatcher.CurrentStepNumber;
        }

        private void OnRoomSoundChanged()
        {
            // Readings are ignored before activation and during the 2-second back-off.
            if (isRoomSoundBlocked)
            {
                return;
            }
            if (teslaDevice.NoiseLevels != null)
            {
                // Every reported level is added to the running average, including readings above
                // the limit.
                averageVolumeLevelCalculator?.AddReadings(teslaDevice.NoiseLevels.Select(tone => tone.Level).ToArray());
            }

            ValidateRoomSound();
        }

        private void PatientResponseService_IsPatientButtonPressedChanged(object sender, PatientButtonChangedArgs e)
        {
            ButtonClicked = e.IsPressed;
        }

        private void ShowErrorMessage(string failureErrorMessage)
        {
            // Matches the failure text against the enum names. Any other message leaves
            // AdditionalMessage unchanged but still shows it.
            if (failureErrorMessage == Results.NoResponse.ToString())
            {
                AdditionalMessage = noResponseMessage;
            }
            else if (failureErrorMessage == Results.TestIncomplete.ToString())
            {
                AdditionalMessage = testIncompleteMessage;
            }

            ShowAdditionalMessage = true;
        }

        private void SubscribeToEvents()
        {
            testProgressWatcher.StateChanged += OnGoToNextTestStep;

            teslaDeviceService.DeviceConnected += TeslaDeviceService_DeviceConnected;

            patientResponseService.IsPatientButtonPressedChanged += PatientResponseService_IsPatientButtonPressedChanged;
        }

        private void TeslaDeviceService_DeviceConnected(object sender, EventArgs e)
        {
            // On a reconnect, the RoomSoundUpdated subscription moves to the device now returned
            // by the service.
            TryConnectToDevice();
        }

        private void TestingThread()
        {
            // The test is built for the device's first channel only.
            testTools = automaticTestProvider.GetAutoTest(teslaDevice, teslaDevice.Channels[0]);

            testTools.Monitor.FrequencySet += Monitor_FrequencySet;

            testTools.Monitor.CurrentSpeakerSideChanged += Monitor_CurrentSpeakerSideChanged;

            // The finally block runs even when no start step exists or Run throws, so the monitor
            // events are always detached and the session is finalized.
            try
            {
                lock (TestExecutionLock)
                {
                    controller = testTools.Controller;

                    // With no start step nothing runs and testStarted stays false, so FinalizeTest
                    // only stores the staging test.
                    if (testTools.StartStep != null)
                    {
                        isValidationNoiseStarted = false;
                        // A first check before waiting: a quiet room signals the gate at once; a
                        // noisy room resets it and starts the 2-second recheck loop.
                        ValidateRoomSound();

                        // Blocks this thread until ValidateRoomSound finds the room quiet.
                        notTooNoisy.WaitOne();

                        isValidationNoiseStarted = true;

                        UpdateCurrentEar(testTools.Monitor.CurrentSpeakerSide);

                        testStarted = true;
                        // Runner fills results through the ref parameter; the controller can pause
                        // or restart frequencies while it runs.
                        runner.Run(testTools.StartStep, ref results);

                        wasTestFinished = results.IsSuccess;
                    }
                }
            }
            finally
            {
                controller = null;
                testTools.UnbindFrequencySteps();
                testTools.Monitor.FrequencySet -= Monitor_FrequencySet;

                testTools.Monitor.CurrentSpeakerSideChanged -= Monitor_CurrentSpeakerSideChanged;

                FinalizeTest();
            }
        }

        /// <summary>
        /// Detaches from the previous device first, so the handler is never attached to a stale
        /// device. Returns true only when the service returns a connected device.
        /// </summary>
        private bool TryConnectToDevice()
        {
            if (teslaDevice != null)
            {
                teslaDevice.RoomSoundUpdated -= OnRoomSoundChanged;
            }

            teslaDevice = teslaDeviceService.GetDevice();

            if (teslaDevice?.IsConnected == true)
            {
                // The microphone is enabled so the device reports room-sound levels.
                teslaDevice.SetMicEnable(true);

                IDevice counter = teslaDevice;

                // Subscribed on each successful connect, including reconnects; removed from the
                // previous device before connecting and when the test is finalized.
                counter.RoomSoundUpdated += OnRoomSoundChanged;

                return true;
            }

            return false;
        }

        private void UnsubscribeFromEvents()
        {
            testProgressWatcher.StateChanged -= OnGoToNextTestStep;

            teslaDeviceService.DeviceConnected -= TeslaDeviceService_DeviceConnected;

            patientResponseService.IsPatientButtonPressedChanged -= PatientResponseService_IsPatientButtonPressedChanged;

            // Also detaches room sound, so a finished session stops averaging and validating
            // readings.
            if (teslaDevice != null)
            {
                teslaDevice.RoomSoundUpdated -= OnRoomSoundChanged;
            }
        }

        private void UpdateCurrentEar(SpeakerSide speakerSide)
        {
            // Any side other than Left or Right shows both ears.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                switch (speakerSide)
                {
                    case SpeakerSide.Left:
                        Ear = Ear.Left;
                        break;

                    case SpeakerSide.Right:
                        Ear = Ear.Right;
                        break;

                    default:
                        Ear = Ear.Both;
                        break;
                }
            }));
        }

        private void UpdateFromSettings()
        {
            ShowTestedFrequency = autoTestSettingService.ShowTestedFrequency;
            // Any finite limit turns noise checking on; positive infinity turns it off.
            IsCheckingNoiseLevel = autoTestSettingService.AcceptableNoiseLimit != acceptableNoiseLimitOff;

            if (IsCheckingNoiseLevel)
            {
                tooNoisyLevel = (short)autoTestSettingService.AcceptableNoiseLimit;
            }
        }
        
        /// <summary>
        /// Validates the room sound.
        /// If too noisy room sound is detected this method will stop the test.
        /// If noise level decreases test is started again from fragment of test which was stopped.
        /// </summary>
        private void ValidateRoomSound()
        {
            // With checking off, the gate is always released.
            if (!IsCheckingNoiseLevel)
            {
                notTooNoisy.Set();

                return;
            }

            // A missing reading set counts as quiet.
            if (teslaDevice.NoiseLevels == null)
            {
                notTooNoisy.Set();

                return;
            }

            // A single reading above the limit is enough. With a limit of 45 and readings of 40
            // and 50, the 50 triggers the pause.
            for (int i = 0; i < teslaDevice.NoiseLevels.Length; i++)
            {
                if (teslaDevice.NoiseLevels[i].Level <= tooNoisyLevel)
                {
                    continue;
                }

                // While already noisy, further loud readings keep the pause and the reset gate
                // without starting another back-off task.
                if (isTooNoisy)
                {
                    return;
                }

                isTooNoisy = true;
                notTooNoisy.Reset();

                // The previous source is disposed before being replaced, so each back-off task has
                // its own token.
                cts?.Dispose();
                cts = new CancellationTokenSource();
                cancelToken = cts.Token;

                System.Threading.Tasks.Task task = Task.Run(async () =>
                {
                    cancelToken.ThrowIfCancellationRequested();

                    // Readings are blocked for 2 seconds and the room is checked again, which
                    // repeats every 2 seconds while it stays noisy.
                    isRoomSoundBlocked = true;

                    await Task.Delay(2000);

                    cancelToken.ThrowIfCancellationRequested();

                    isRoomSoundBlocked = false;

                    ValidateRoomSound();
                }, cancelToken);

                // The controller is null before the test starts, so during the pre-start wait only
                // the gate holds things back.
                controller?.PauseTest();

                AdditionalMessage = tooMuchNoiseMessage;
                ShowAdditionalMessage = true;

                return;
            }

            // A switch from noisy to quiet restarts the interrupted frequency, but only while the
            // view is active, and clears the message.
            if (isTooNoisy)
            {
                isTooNoisy = false;

                if (IsActive)
                {
                    controller?.RestartFrequencyTest();
                }

                AdditionalMessage = string.Empty;
                ShowAdditionalMessage = false;
            }

            // Once the test runs, nothing waits on the handle, so Set followed by Reset leaves it
            // unsignaled. Before the start it stays set, so the WaitOne in TestingThread returns.
            if (!isTooNoisy && isValidationNoiseStarted)
            {
                notTooNoisy.Set();
                notTooNoisy.Reset();
            }
            else if (!isTooNoisy && !isValidationNoiseStarted)
            {
                notTooNoisy.Set();
            }
        }
    }
}
