/*
 * Runs an automatic hearing test from the UI and turns its per-frequency results into a staging
 * test for the selected patient. The constructor subscribes to device availability, step progress,
 * main-test changes, settings saves and test-permission changes; the commands then drive RunTest,
 * PauseTest and StopTest. RunTest picks a provider and result handler from the persisted test
 * type, then runs the test steps on a background task. That task creates stagingTest in
 * BuildStagingTest before the runner starts, and each result callback rewrites stagingTest.Data.
 * autoTestController is set only during a run, so pause, resume and stop reach the device only
 * then.
 */
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Common.TestRunner;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Model;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Bralera.DataProvider;
using Bralera.DataProvider.Factories;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using TeslaIntegration;
using TeslaIntegration.DeviceController;
using TeslaIntegration.Interfaces;
using System.Windows.Documents;
using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Audiometer.ViewModels
{
    public class AutoTestViewModel : BindableBase
    {
        #region [ Member Variables ]

        private readonly AmpliTestLoader ampliTestLoader;
        private readonly AutomaticTestProvider automaticTestProvider;
        private readonly IDatabase database;
        private readonly DeviceControllerProvider deviceControllerProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly ILicenseProvider licenseProvider;
        private readonly PresentedTestService presentedTestService;
        private readonly Runner runner;
        private readonly StagingTestBuilder stagingTestBuilder;
        private readonly ISessionFactory sessionFactory;
        private readonly AutoTestPauseNotifier autoTestPauseNotifier;
        private readonly IAutoTestSettingService autoTestSettingService;
        private readonly BekesyTestProvider bekesyTestProvider;
        private readonly TestingProhibitedService testingProhibitedService;

        /// <summary>
        /// Set inside the run task once device control is obtained and reset to null when the task
        /// ends or faults. PauseTest, StopTest and resume all call it through ?., so outside a run
        /// they only change the flags.
        /// </summary>
        private AutoTestController autoTestController;
        private bool deviceAvailable;
        /// <summary>
        /// Replaced each time the provider raises DeviceControllerAvailable and may be null.
        /// DeviceAvailable tracks whether it is non-null, and StartTestCommand can execute only
        /// while that is true.
        /// </summary>
        private DeviceController deviceController;
        private bool isAutoTestStarted;
        private bool isBekesyLicensed;
        private bool isPauseTestEnabled;
        private bool isRunEnabled;
        private bool isStopEnabled;
        private bool isTestCompleted;
        private bool isTestPaused;
        private bool isTestProhibited;
        private int maximumProgressBarLevel;
        private ICommand pauseTestCommand;
        private int progressAutoTest;
        private Task runTestTask;
        private ICommand selectAudiogramTestTypeCommand;
        private AudiogramTestType selectedAudiogramTestType;
        /// <summary>
        /// Created by BuildStagingTest at the start of each run, its Data replaced by the result
        /// handlers, and set to null by ClearAutoTestState.
        /// PresentedTestService_MainTestChangedEvent compares against it to tell this view model's
        /// own test from one selected elsewhere.
        /// </summary>
        private StagingTest stagingTest;
        private ICommand startTestCommand;
        private ICommand stopTestCommand;
        private readonly ITestProgressWatcher testProgressWatcher;
        private string testResult;

        #endregion [ Member Variables ]

        #region [ Constructor ]

        public AutoTestViewModel(AutomaticTestProvider automaticTestProvider,
            BekesyTestProvider bekesyTestProvider,
            StagingTestBuilder stagingTestBuilder,
            IDatabaseProvider databaseProvider,
            AmpliTestLoader ampliTestLoader,
            IEventAggregator eventAggregator,
            PresentedTestService presentedTestService,
            ITestProgressWatcher testProgressWatcher,
            DeviceControllerProvider deviceControllerProvider,
            Runner runner,
            IAutoTestSettingService autoTestSettingService,
            ILicenseProvider licenseProvider,
            ISessionFactory sessionFactory,
            TestingProhibitedService testingProhibitedService,
            AutoTestPauseNotifier autoTestPauseNotifier = null)
        {
            this.testProgressWatcher = testProgressWatcher;
            this.deviceControllerProvider = deviceControllerProvider;
            this.runner = runner;
            this.automaticTestProvider = automaticTestProvider;
            this.bekesyTestProvider = bekesyTestProvider;
            this.stagingTestBuilder = stagingTestBuilder;
            this.ampliTestLoader = ampliTestLoader;

            this.eventAggregator = eventAggregator;
            // Left null when no database provider is given; BuildStagingTest reads the selected
            // patient and examiner from it.
            database = databaseProvider?.Database;
            this.autoTestSettingService = autoTestSettingService;
            this.sessionFactory = sessionFactory;
            if (autoTestSettingService != null)
            {
                // Loaded here, before CheckFeaturesLicensed runs further down, so that the Bekesy
                // fallback check sees the persisted choice rather than the enum default.
                selectedAudiogramTestType = autoTestSettingService.SelectedTestType;
            }
            if (deviceControllerProvider != null)
            {
                this.deviceControllerProvider.DeviceControllerAvailable += WireUpController;
                // Called once as well as subscribed, so a controller that became available before
                // this view model was built is still picked up.
                WireUpController();
            }

            if (this.testProgressWatcher != null)
            {
                this.testProgressWatcher.StateChanged += TestProgressWatcher_StateChanged;
            }

            if (presentedTestService != null)
            {
                this.presentedTestService = presentedTestService;
                this.presentedTestService.MainTestChangedEvent += PresentedTestService_MainTestChangedEvent;
            }

            if (licenseProvider != null)
            {
                this.licenseProvider = licenseProvider;
                // Can call SelectTestType, which writes to autoTestSettingService and saves it; an
                // unlicensed Bekesy selection is switched to Computer here at startup.
                CheckFeaturesLicensed();
            }
            if (autoTestPauseNotifier != null)
            {
                this.autoTestPauseNotifier = autoTestPauseNotifier;
            }
            if (eventAggregator != null)
            {
                // Keeps the displayed selection in line when the test type is saved from a
                // settings screen rather than through SelectAudiogramTestTypeCommand.
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(ReloadAudiogramTypeFromSettings);
            }

            if (testingProhibitedService != null)
            {
                this.testingProhibitedService = testingProhibitedService;
                // The flag is the negation of the service's answer and is refreshed by
                // OnTestAllowedChanged whenever the service raises TestAllowedChanged.
                IsTestProhibited = !testingProhibitedService.IsTestAllowed(false);
                testingProhibitedService.TestAllowedChanged += OnTestAllowedChanged;
            }

            IsRunTestEnabled = true;
            // Placeholder range until RunTest replaces it with the progress watcher's
            // TotalStepsCount.
            MaximumProgressBarLevel = 1;

            InitializeCommand();
        }

        #endregion [ Constructor ]

        #region [ Properties ]

        /// <summary>
        /// Only WireUpController sets it; StartTestCommand observes it for CanExecute.
        /// </summary>
        public bool DeviceAvailable
        {
            get
            {
                return deviceAvailable;
            }

            private set
            {
                SetProperty(ref deviceAvailable, value);
            }
        }

        public bool IsAutoTestStarted
        {
            get
            {
                return isAutoTestStarted;
            }

            set
            {
                SetProperty(ref isAutoTestStarted, value);
            }
        }

        public bool IsBekesyLicensed
        {
            get
            {
                return isBekesyLicensed;
            }

            set
            {
                SetProperty(ref isBekesyLicensed, value);
            }
        }

        /// <summary>
        /// PauseTestCommand observes this for CanExecute, so clearing it disables the pause
        /// command.
        /// </summary>
        public bool IsPauseTestEnabled
        {
            get
            {
                return isPauseTestEnabled;
            }

            set
            {
                SetProperty(ref isPauseTestEnabled, value);
            }
        }

        public bool IsRunTestEnabled
        {
            get
            {
                return isRunEnabled;
            }

            set
            {
                SetProperty(ref isRunEnabled, value);
            }
        }

        /// <summary>
        /// StopTestCommand observes this for CanExecute; it becomes true only after a pause.
        /// </summary>
        public bool IsStopEnabled
        {
            get
            {
                return isStopEnabled;
            }

            set
            {
                SetProperty(ref isStopEnabled, value);
            }
        }

        public bool IsTestCompleted
        {
            get
            {
                return isTestCompleted;
            }

            set
            {
                SetProperty(ref isTestCompleted, value);
            }
        }

        public bool IsTestPaused
        {
            get
            {
                return isTestPaused;
            }

            set
            {
                SetProperty(ref isTestPaused, value);
            }
        }

        public bool IsTestProhibited
        {
            get
            {
                return isTestProhibited;
            }

            set
            {
                SetProperty(ref isTestProhibited, value);
            }
        }

        public int MaximumProgressBarLevel
        {
            get
            {
                return maximumProgressBarLevel;
            }

            set
            {
                SetProperty(ref maximumProgressBarLevel, value);
            }
        }

        public ICommand PauseTestCommand
        {
            get
            {
                return pauseTestCommand;
            }

            set
            {
                SetProperty(ref pauseTestCommand, value);
            }
        }

        /// <summary>
        /// Written from a thread-pool thread by TestProgressWatcher_StateChanged, set to
        /// MaximumProgressBarLevel when a run finishes, and reset to 0 by StopTest and by a new
        /// run.
        /// </summary>
        public int ProgressAutoTest
        {
            get
            {
                return progressAutoTest;
            }

            set
            {
                SetProperty(ref progressAutoTest, value);
            }
        }

        public ICommand SelectAudiogramTestTypeCommand
        {
            get => selectAudiogramTestTypeCommand;
            set => SetProperty(ref selectAudiogramTestTypeCommand, value);
        }

        /// <summary>
        /// Only holds the displayed choice. SelectTestType persists the choice, and RunTest and
        /// BuildStagingTest read the service's SelectedTestType, not this property.
        /// </summary>
        public AudiogramTestType SelectedAudiogramTestType
        {
            get
            {
                return selectedAudiogramTestType;
            }
            set
            {
                SetProperty(ref selectedAudiogramTestType, value);
            }
        }

        public ICommand StartTestCommand
        {
            get
            {
                return startTestCommand;
            }

            set
            {
                SetProperty(ref startTestCommand, value);
            }
        }

        public ICommand StopTestCommand
        {
            get
            {
                return stopTestCommand;
            }

            set
            {
                SetProperty(ref stopTestCommand, value);
            }
        }

        /// <summary>
        /// Holds an error message from a failed run or a faulted task. A new run clears it, but a
        /// resume from pause does not.
        /// </summary>
        public string TestResult
        {
            get
            {
                return testResult;
            }

            set
            {
                SetProperty(ref testResult, value);
            }
        }

        #endregion [ Properties ]

        #region [ Private Methods ]

        /// <summary>
        /// Builds the first staging test from whatever results the collection already holds when a
        /// run starts. Only passing entries are kept per ear, and for each frequency the last
        /// passing entry supplies the level. For example, left 1000 Hz entries [30 dB Pass, 25 dB
        /// Pass, 20 dB Fail] give one AC reading at 1000 Hz with 25 dB. The failing entry is
        /// dropped here, unlike in the result handlers.
        /// </summary>
        private void BuildStagingTest(IEnumerable<FrequencyResult> results)
        {
            var builder = new AudiometryTestBuilder();

            foreach (SpeakerSide speakerSide in new[] { SpeakerSide.Left, SpeakerSide.Right })
            {
                var tonReadingSet = new ToneReadingSetBuilder(speakerSide == SpeakerSide.Left ? Ear.Left : Ear.Right, ConductionType.Air, AidedType.Unaided);

                foreach (var group in results
                    .Where(e => e.SpeakerSide == speakerSide && e.Result == Results.Pass)
                    .GroupBy(e => e.Frequency))
                {
                    tonReadingSet.HavingReading(ToneSpeechReadingType.AC, (uint)group.Last().Frequency, c => c.WithDecibels(group.Last().SoundLevel));
                }

                builder.HavingReadingSet(tonReadingSet.Build());
            }

            AudiometryTest test = null;
            // Only Computer and Bekesy set a test type and source; for any other value the builder
            // keeps its own defaults.
            switch (autoTestSettingService.SelectedTestType)
            {
                case AudiogramTestType.Computer:
                    builder.WithAudiogramTestType(AudiogramTestType.Computer)
                            .WithTestSourceType(TestSourceType.AutoTest);
                    break;
                case AudiogramTestType.Bekesy:
                    builder.WithAudiogramTestType(AudiogramTestType.Bekesy)
                            .WithTestSourceType(TestSourceType.Bekesy);
                    break;
            }
            test = builder.Build();

            // Wraps the serialized audiogram with the current patient, a newly created session and
            // the current examiner.
            stagingTest = stagingTestBuilder
                .Build(ampliTestLoader.ToByteArray(test), database.SelectedPatient, sessionFactory.CreateNewSession(), database.SelectedExaminer);

            // This runs on the background run task, so publishing and selecting are queued to the
            // UI dispatcher. Because BeginInvoke does not wait, runner.Run can start before the
            // new test is selected.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                eventAggregator.GetEvent<NewDownloadedStagingTestCreated>().Publish(stagingTest);
                presentedTestService.SelectMain(stagingTest);
            }));
        }

        /// <summary>
        /// With no license info nothing changes, so IsBekesyLicensed keeps its previous value
        /// (false at construction). When Bekesy is not active but selected, the selection falls
        /// back to Computer and is saved.
        /// </summary>
        private void CheckFeaturesLicensed()
        {
            if (licenseProvider.LicenseInfo != null)
            {
                IsBekesyLicensed = licenseProvider.LicenseInfo.IsFeatureActive(FeatureNames.Bekesy, out Feature feature);
                if (!IsBekesyLicensed && SelectedAudiogramTestType == AudiogramTestType.Bekesy)
                {
                    SelectTestType(AudiogramTestType.Computer);
                }
            }
        }

        /// <summary>
        /// Returns the buttons to the idle state and drops the current staging test.
        /// ProgressAutoTest and IsTestCompleted are left alone, so callers set them as needed.
        /// </summary>
        private void ClearAutoTestState()
        {
            IsTestPaused = false;
            IsRunTestEnabled = true;
            IsPauseTestEnabled = false;
            IsStopEnabled = false;
            IsAutoTestStarted = false;
            stagingTest = null;
        }

        private void InitializeCommand()
        {
            // Start is gated only by DeviceAvailable; Stop and Pause follow their own flags
            // through ObservesCanExecute.
            StartTestCommand = new DelegateCommand(RunTest).ObservesCanExecute(() => DeviceAvailable);
            StopTestCommand = new DelegateCommand(StopTest).ObservesCanExecute(() => IsStopEnabled);
            PauseTestCommand = new DelegateCommand(PauseTest).ObservesCanExecute(() => IsPauseTestEnabled);
            // The parameter is nullable so that a command parameter without a value is ignored by
            // SelectTestType.
            SelectAudiogramTestTypeCommand = new DelegateCommand<AudiogramTestType?>((audiogramTestType) =>
            {
                SelectTestType(audiogramTestType);
            });
        }

        /// <summary>
        /// Rebuilds the whole Computer audiogram from the results passed in each time and replaces
        /// stagingTest.Data with it. For each ear and frequency the last entry decides: Pass gives
        /// an AC reading at its level, anything else gives ACNoResponse at its level. For example,
        /// right 2000 Hz [40 dB Fail, 45 dB Pass] gives AC 45 dB, while [45 dB Pass, 50 dB Fail]
        /// gives ACNoResponse 50 dB.
        /// </summary>
        private void OnResultsAutoTestAdded(IEnumerable<FrequencyResult> results)
        {
            var right = new ToneReadingSetBuilder(Ear.Right, ConductionType.Air, AidedType.Unaided);
            var left = new ToneReadingSetBuilder(Ear.Left, ConductionType.Air, AidedType.Unaided);
            AudiometryTestBuilder builder = new AudiometryTestBuilder();
            foreach (var group in results
                .Where(e => e.SpeakerSide == SpeakerSide.Left)
                .GroupBy(e => e.Frequency))
            {
                left.HavingReading(group.Last().Result == Results.Pass ? ToneSpeechReadingType.AC : ToneSpeechReadingType.ACNoResponse, (uint)group.Last().Frequency, c => c.WithDecibels(group.Last().SoundLevel));
            }

            foreach (var group in results
                .Where(e => e.SpeakerSide == SpeakerSide.Right)
                .GroupBy(e => e.Frequency))
            {
                right.HavingReading(group.Last().Result == Results.Pass ? ToneSpeechReadingType.AC : ToneSpeechReadingType.ACNoResponse, (uint)group.Last().Frequency, c => c.WithDecibels(group.Last().SoundLevel));
            }

            AudiometryTest test = builder
                                    .WithAudiogramTestType(AudiogramTestType.Computer)
                                    .WithTestSourceType(TestSourceType.AutoTest)
                                    .HavingReadingSet(left.Build())
                                    .HavingReadingSet(right.Build())
                                    .Build();

            stagingTest.Data = ampliTestLoader.ToByteArray(test);
            // Lets other views pick up the changed data; this runs on whichever thread raises
            // ResultAdded.
            eventAggregator.GetEvent<StagingTestUpdated>().Publish(stagingTest);
        }

        /// <summary>
        /// Same as OnResultsAutoTestAdded but marks the data as a Bekesy test.
        /// </summary>
        private void OnResultsBekesyTestAdded(IEnumerable<FrequencyResult> results)
        {
            var right = new ToneReadingSetBuilder(Ear.Right, ConductionType.Air, AidedType.Unaided);
            var left = new ToneReadingSetBuilder(Ear.Left, ConductionType.Air, AidedType.Unaided);
            var builder = new AudiometryTestBuilder();

            foreach (var group in results
                .Where(e => e.SpeakerSide == SpeakerSide.Left)
                .GroupBy(e => e.Frequency))
            {
                left.HavingReading(group.Last().Result == Results.Pass ? ToneSpeechReadingType.AC : ToneSpeechReadingType.ACNoResponse, (uint)group.Last().Frequency, c => c.WithDecibels(group.Last().SoundLevel));
            }

            foreach (var group in results
                .Where(e => e.SpeakerSide == SpeakerSide.Right)
                .GroupBy(e => e.Frequency))
            {
                right.HavingReading(group.Last().Result == Results.Pass ? ToneSpeechReadingType.AC : ToneSpeechReadingType.ACNoResponse, (uint)group.Last().Frequency, c => c.WithDecibels(group.Last().SoundLevel));
            }

            // Uses the same type and source as the Bekesy branch of BuildStagingTest, so the
            // staging test keeps its Bekesy marking through every update.
            AudiometryTest test = builder
                                    .WithAudiogramTestType(AudiogramTestType.Bekesy)
                                    .WithTestSourceType(TestSourceType.Bekesy)
                                    .HavingReadingSet(left.Build())
                                    .HavingReadingSet(right.Build())
                                    .Build();

            stagingTest.Data = ampliTestLoader.ToByteArray(test);
            eventAggregator.GetEvent<StagingTestUpdated>().Publish(stagingTest);
        }

        private void OnTestAllowedChanged()
        {
            IsTestProhibited = !testingProhibitedService.IsTestAllowed(false);
        }

        /// <summary>
        /// Notifies listeners before pausing the controller. Run is re-enabled so that it acts as
        /// resume, which RunTest detects through IsTestPaused, and Stop becomes available only in
        /// this paused state.
        /// </summary>
        private void PauseTest()
        {
            autoTestPauseNotifier?.OnPauseAutoTest?.Invoke();
            autoTestController?.PauseTest();
            IsTestPaused = true;
            IsStopEnabled = true;
            IsRunTestEnabled = true;
            IsPauseTestEnabled = false;
        }

        /// <summary>
        /// There are three cases. A cleared selection or a manual entry resets progress and state
        /// and re-enables Run. A different downloaded or auto-test test, or a different Bekesy or
        /// Otoscreen test, shows as completed and blocks Run. This view model's own stagingTest, or
        /// any other source type, leaves the state unchanged.
        /// </summary>
        private void PresentedTestService_MainTestChangedEvent(System.Object sender, StagingTest e)
        {
            if (e == null || e.TestSourceType == TestSourceType.Manual_Entry)
            {
                ProgressAutoTest = 0;
                ClearAutoTestState();
                IsRunTestEnabled = true;
                IsTestCompleted = false;
            }
            else if (e != stagingTest && (e.TestSourceType == TestSourceType.Download || e.TestSourceType == TestSourceType.AutoTest))
            {
                IsTestCompleted = true;
                IsRunTestEnabled = false;
            }
            else if (e != stagingTest)
            {
                if (e.TestSourceType == TestSourceType.Bekesy || e.TestSourceType == TestSourceType.Otoscreen)
                {
                    IsTestCompleted = true;
                    IsRunTestEnabled = false;
                }
            }
        }

        private void ReloadAudiogramTypeFromSettings()
        {
            SelectedAudiogramTestType = autoTestSettingService.SelectedTestType;
        }

        /// <summary>
        /// Any type other than Bekesy, including unknown values, uses the Computer provider and
        /// handler. When a paused test exists, this resumes it: listeners are notified, device
        /// control is requested again, the controller is resumed and the method returns without
        /// starting a new task. Otherwise it starts a fresh run.
        /// </summary>
        private void RunTest()
        {
            IAutoTestProvider autoTestProvider;
            Action<IEnumerable<FrequencyResult>> onResultAdded;
            switch (autoTestSettingService.SelectedTestType)
            {
                default:
                case AudiogramTestType.Computer:
                    autoTestProvider = automaticTestProvider;
                    onResultAdded = OnResultsAutoTestAdded;
                    break;

                case AudiogramTestType.Bekesy:
                    autoTestProvider = bekesyTestProvider;
                    onResultAdded = OnResultsBekesyTestAdded;
                    break;
            }

            IsAutoTestStarted = true;
            IsRunTestEnabled = false;
            IsStopEnabled = false;
            if (IsTestPaused)
            {
                autoTestPauseNotifier?.OnResumeAutoTest?.Invoke();
                deviceController.RequestControlIfNecessary();
                autoTestController?.ResumeTest();
                IsTestPaused = false;
                IsPauseTestEnabled = true;
                return;
            }

            TestResult = string.Empty;

            // The bar's range comes from the watcher, which later reports CurrentStepNumber
            // against it.
            MaximumProgressBarLevel = testProgressWatcher.TotalStepsCount;
            ProgressAutoTest = 0;

            // Started but not awaited; the method returns while the test runs on the task.
            eventAggregator.GetEvent<AutoTestStartedEvent>().Publish();
            runTestTask = new Task(() =>
            {
                // The test is bound to the controller's first channel.
                AutomaticTestTools automaticTestTools = autoTestProvider.GetAutoTest(deviceController, deviceController.Channels[0]);

                // If device control cannot be obtained, the controller is not checked and the else
                // branch resets the state so that Run is available again.
                if (deviceController.RequestControlIfNecessary() && automaticTestTools.Controller != null)
                {
                    IsPauseTestEnabled = true;

                    deviceController.SetMicEnable(true);

                    autoTestController = automaticTestTools.Controller;
                    TestResult testResult = new TestResult();
                    testResult.ResultAdded += onResultAdded;

                    // Creates stagingTest before the runner starts, so the result handlers have a
                    // staging test to update.
                    BuildStagingTest(testResult.Results);

                    // Blocks this task's thread until the step sequence ends; a failure is
                    // returned as a result rather than thrown, so it is shown here instead of in
                    // the continuation.
                    var result = runner.Run(automaticTestTools.StartStep, testResult);

                    if (result.IsFailure)
                    {
                        TestResult = result.Failure.GetErrorMessage();
                    }

                    // Unsubscribed so that this run's TestResult no longer calls into the view
                    // model.
                    testResult.ResultAdded -= onResultAdded;

                    ProgressAutoTest = MaximumProgressBarLevel;
                    // ClearAutoTestState sets IsRunTestEnabled to true, so the next line must come
                    // after it. Run then stays disabled until the main test changes to none or to
                    // a manual entry.
                    ClearAutoTestState();
                    IsRunTestEnabled = false;
                    IsTestCompleted = true;
                }
                else
                {
                    // Prepare for next time.
                    ClearAutoTestState();
                }
                // Cleared on both branches, so pause and stop after the run no longer reach a
                // controller.
                autoTestController = null;
            });
            // A failure inside the run, such as a device that is gone, is shown and resets the
            // state so Run is available again.
            runTestTask.ContinueWith(t =>
            {
                // Covers exceptions thrown out of the task body. GetBaseException gives the
                // innermost exception, so the message shown is the original error rather than the
                // aggregate wrapper.
                TestResult = t.Exception.GetBaseException().Message;
                ClearAutoTestState();
                autoTestController = null;
            }, TaskContinuationOptions.OnlyOnFaulted);
            runTestTask.Start();
        }

        /// <summary>
        /// A null value is ignored. The value is saved first and then read back from the service,
        /// so the property shows what the service holds after saving.
        /// </summary>
        private void SelectTestType(AudiogramTestType? audiogramTestType)
        {
            if (!audiogramTestType.HasValue)
            {
                return;
            }
            autoTestSettingService.SelectedTestType = audiogramTestType.Value;
            autoTestSettingService.Save();
            SelectedAudiogramTestType = autoTestSettingService.SelectedTestType;
        }

        /// <summary>
        /// Resets the flags and drops stagingTest before asking the controller to stop, then zeroes
        /// the progress. IsTestCompleted is left as it was.
        /// </summary>
        private void StopTest()
        {
            ClearAutoTestState();
            autoTestController?.StopTest();
            ProgressAutoTest = 0;
        }

        /// <summary>
        /// An async void handler that moves the property write onto a thread-pool thread. Nothing
        /// follows the await, so ConfigureAwait(false) has no effect on later code.
        /// </summary>
        private async void TestProgressWatcher_StateChanged(object sender, EventArgs e)
        {
            await Task.Run(() =>
            {
                ProgressAutoTest = testProgressWatcher.CurrentStepNumber;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Looks up the controller by its id. A null result sets DeviceAvailable to false, which
        /// disables StartTestCommand.
        /// </summary>
        private void WireUpController()
        {
            deviceController = deviceControllerProvider.GetDeviceController(DeviceControllersIds.AutoTestController);
            DeviceAvailable = deviceController != null;
        }

        #endregion [ Private Methods ]
    }
}
