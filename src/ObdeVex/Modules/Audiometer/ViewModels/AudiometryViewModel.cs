/*
 * Backs the audiometry screen. It switches between the tone and speech test views, holds the main
 * test and the comparison tests in both result view models, and writes chart edits back into the
 * staging test before it is saved, printed or replaced. Construction wires everything in a set
 * order: settings, then the result view models, then event subscriptions, then the sidebar
 * commands. It also shows device connection and calibration toasts, mirrors room noise and the
 * auto-test running state, and passes ear selections on to the active view model.
 */
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.Services;
using ObdeVex.Common.TestRunner;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.Domain;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.TonePlayer;
using ObdeVex.Modules.Audiometer.ViewModels.Speech;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Common.Commands;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Popup;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Common.Providers;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.ViewModels;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Notification.Wpf;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using ObdeVex.Common.AudiometryChart.Model;
using Obdevex.Common.Popup;
using ObdeVex.Modules.Audiometer.Views;
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using TeslaIntegration.Connection;
using TeslaIntegration.DeviceController;

namespace ObdeVex.Modules.Audiometer.ViewModels
{
    /// <summary>
    /// Prism view model for the audiometry region. It tracks whether its view is active so that the
    /// sidebar's download and print commands can follow the visible screen, and it unregisters
    /// those commands on dispose.
    /// </summary>
    public class AudiometryViewModel : BindableBase, INavigationAware, IActiveAware, IDisposable
    {
        private readonly AudiometryTestCopyService audiometryTestCopyService;
        private readonly AudPrintPreviewAddonViewModel audPrintPreviewAddonViewModel;
        /// <summary>
        /// Left null when no listener is injected; every use goes through a null-conditional call.
        /// </summary>
        private readonly AutoTestAcceptableNoiseLevelListener? autoTestAcceptableNoiseLevelListener;
        private readonly AutoTestPauseNotifier autoTestPauseNotifier;
        private readonly IAutoTestSettingService autoTestSettingService;
        private readonly CalibrationReminderService calibrationReminderService;
        private readonly IEventAggregator eventAggregator;
        private readonly FillStagingTestDataService fillStagingTestDataService;
        private readonly NormCurvesVmServiceFactory normCurvesVmServiceFactory;
        private readonly NotificationManagerWrapper notificationManager;
        private readonly PrintoutBuilder printoutBuilder;
        private readonly PrintPreviewBlockOnRedrawService printPreviewBlockOnRedrawService;
        private readonly RoomNoiseMonitor roomNoiseMonitorValueProvider;
        private readonly Runner runner;
        private readonly TestingProhibitedService testingProhibitedService;
        /// <summary>
        /// Inverse of the auto-test service's pause-enabled flag, read in ConfigureFromSettings;
        /// setting it here does not write anything back to the service.
        /// </summary>
        private bool acceptableNoiseLevelPauseOff;
        private AudiogramCursorPositionService audiogramCursorPositionService;
        private AudiogramParser audiogramParser;
        private bool autoTesting;
        private bool canRunAutoTest = true;
        /// <summary>
        /// Parsed form of currentTest, filled by AudiogramParser.TryParse in MainTestChanged and
        /// cleared with it when the new main test can't be parsed.
        /// </summary>
        private ObdeVex.Model.Audiometry.AudiometryTest currentAudiometryTest;
        /// <summary>
        /// The main test currently shown and edited; null until a parseable main test arrives.
        /// Print, PDF export and the main-test switch write chart data into it.
        /// </summary>
        private StagingTest? currentTest;
        private string category = string.Empty;
        private DeviceControllerProvider deviceControllerProvider;
        private bool disposedValue;
        private readonly DeviceIsConnectedChangedNotifier? deviceIsConnectedChangedNotifier;
        private string deviceInfo = string.Empty;
        private FrequencyStepMonitor frequencyStepMonitor;
        private bool isActive;
        /// <summary>
        /// Set only while Print or PrintPdf runs; both print commands report cannot-execute while
        /// it is true.
        /// </summary>
        private bool isPrintOperation;
        private bool isTeslaDeviceConnected;
        private bool isTouchControlVisible;
        private AudiogramLayout layout;
        private ILogger logger;
        private LoudSoundMessageService loudSoundMessageService;
        private ManualTonePlayer manualTonePlayer;
        private double noiseLevel;
        private double noiseLimit;
        private NotificationService notificationService;
        private string? notificationText;
        private IPatientResponseService patientResponseService;
        private IPopupController popupController;
        private PresentedTestService presentedTestService;
        private ReadingSetViewModelLocator readingSetViewModelLocator;
        private ReadingSetVmFactory readingSetVmFactory;
        private ReadingTypeHolderProvider readingTypeHolderProvider;
        private ReadingTypeHolderViewModel readingTypeHolderVM;
        private SettingsService settings;
        private SidebarCommands sidebarCommands;
        private ReadingTypeHolder speechReadingTypeHolder;
        private bool speechSelected;
        private SpeechTestResultViewModel speechTestResultsVM;
        private SrtProvider srtProvider;
        private StorageService storageService;
        private TestColorProvider testColorProvider;
        private AudiogramTestType testType;
        private ReadingTypeHolder toneReadingTypeHolder;
        private ToneResultViewModel toneResultVM;
        private bool toneSelected;
        private IList traces;
        /// <summary>
        /// Backs NotificationTransitionIndex: 1 while a notification is shown, 0 once it is hidden.
        /// </summary>
        private int transitionIndex;
        private UserChangedEarNotifier userChangedEarNotifier;
        public AudiometryViewModel(
            IPopupController popupController,
            IEventAggregator eventAggregator,
            SidebarCommands sidebarCommands,
            SettingsService settings,
            AudiogramParser audiogramParser,
            PresentedTestService presentedTestService,
            StorageService storageService,
            PrintoutBuilder printoutBuilder,
            ReadingSetVmFactory readingSetVmFactory,
            ReadingTypeHolderProvider readingTypeHolderProvider,
            TestColorProvider testColorProvider,
            ReadingSetViewModelLocator readingSetViewModelLocator,
            SrtProvider srtProvider,
            AudPrintPreviewAddonViewModel audPrintPreviewAddonViewModel,
            NotificationService notificationService,
            AudiogramCursorPositionService audiogramCursorPositionService,
            ManualTonePlayer manualTonePlayer,
            IPatientResponseService patientResponseService,
            DeviceControllerProvider deviceControllerProvider,
            LoudSoundMessageService loudSoundMessageService,
            NotificationManagerWrapper notificationManager,
            DeviceIsConnectedChangedNotifier deviceIsConnectedChangedNotifier,
            RoomNoiseMonitor roomNoiseMonitorValueProvider,
            CalibrationReminderService calibrationReminderService,
            FrequencyStepMonitor frequencyStepMonitor,
            Runner runner,
            AudiometryTestCopyService audiometryTestCopyService,
            IAutoTestSettingService autoTestSettingService,
            ILogger logger,
            UserChangedEarNotifier userChangedEarNotifier,
            PrintPreviewBlockOnRedrawService printPreviewBlockOnRedrawService,
            AutoTestAcceptableNoiseLevelListener autoTestAcceptableNoiseLevelListener,
            NormCurvesVmServiceFactory normCurvesVmServiceFactory,
            FillStagingTestDataService fillStagingTestDataService,
            TestingProhibitedService testingProhibitedService,
            AutoTestPauseNotifier autoTestPauseNotifier)
        {
            this.audiogramCursorPositionService = audiogramCursorPositionService;
            this.manualTonePlayer = manualTonePlayer;
            this.patientResponseService = patientResponseService;
            this.audiogramParser = audiogramParser;
            this.audPrintPreviewAddonViewModel = audPrintPreviewAddonViewModel;
            this.eventAggregator = eventAggregator;
            this.notificationService = notificationService;
            this.popupController = popupController;
            this.presentedTestService = presentedTestService;
            this.printoutBuilder = printoutBuilder;
            this.readingSetViewModelLocator = readingSetViewModelLocator;
            this.readingSetVmFactory = readingSetVmFactory;
            this.readingTypeHolderProvider = readingTypeHolderProvider;
            this.settings = settings;
            this.sidebarCommands = sidebarCommands;
            this.srtProvider = srtProvider;
            this.storageService = storageService;
            this.testColorProvider = testColorProvider;
            this.deviceControllerProvider = deviceControllerProvider;
            this.loudSoundMessageService = loudSoundMessageService;
            this.notificationManager = notificationManager;
            this.calibrationReminderService = calibrationReminderService;
            this.frequencyStepMonitor = frequencyStepMonitor;
            this.runner = runner;
            this.audiometryTestCopyService = audiometryTestCopyService;
            this.autoTestSettingService = autoTestSettingService;
            this.logger = logger;
            this.userChangedEarNotifier = userChangedEarNotifier;
            this.printPreviewBlockOnRedrawService = printPreviewBlockOnRedrawService;
            this.fillStagingTestDataService = fillStagingTestDataService;
            this.normCurvesVmServiceFactory = normCurvesVmServiceFactory;
            this.testingProhibitedService = testingProhibitedService;

            // Keeps AutoTesting in step with the runner. The handler gets the running flag, so it
            // fires on both start and stop despite its name.
            if (runner != null)
            {
                runner.AutoTestRunningChanged += OnAutoTestFinished;
            }

            if (autoTestPauseNotifier != null)
            {
                this.autoTestPauseNotifier = autoTestPauseNotifier;
            }

            // Order matters here. PrepareTestVMs must create the result view models before
            // PrepareEvents, because PrepareEvents may call MainTestChanged at once, and it uses
            // them. Commands are created last, so IsActive must not be set before then. The noise
            // listener field is assigned only at the end, so the NoiseLimit set inside
            // ConfigureFromSettings skips the listener call.
            ConfigureFromSettings();
            PrepareTestVMs();
            PrepareEvents();
            InitializeCommands();

            if (roomNoiseMonitorValueProvider != null)
            {
                this.roomNoiseMonitorValueProvider = roomNoiseMonitorValueProvider;
                roomNoiseMonitorValueProvider.RoomNoiseChanged += OnRoomSoundUpdated;
            }
            if (deviceIsConnectedChangedNotifier != null)
            {
                this.deviceIsConnectedChangedNotifier = deviceIsConnectedChangedNotifier;
                // Reads the current state first so the flag is right even if no change event ever
                // fires.
                IsTeslaDeviceConnected = deviceIsConnectedChangedNotifier.IsDeviceConnected;
                deviceIsConnectedChangedNotifier.IsDeviceReadyChanged += OnIsDeviceReadyChanged;
                // The device may already be connected before this subscription exists. Calling the
                // handler directly shows the connected toast and runs the calibration check at
                // startup.
                if (IsTeslaDeviceConnected)
                {
                    OnIsDeviceReadyChanged();
                }
            }

            if (autoTestAcceptableNoiseLevelListener != null)
            {
                this.autoTestAcceptableNoiseLevelListener = autoTestAcceptableNoiseLevelListener;
            }
        }

        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Bound to the UI. It is initialised as the inverse of the service's pause-enabled setting
        /// and refreshed whenever settings are saved.
        /// </summary>
        public bool AcceptableNoiseLevelPauseOff
        {
            get => acceptableNoiseLevelPauseOff;
            set => SetProperty(ref acceptableNoiseLevelPauseOff, value);
        }

        public bool AutoTesting
        {
            get => autoTesting;
            private set => SetProperty(ref autoTesting, value);
        }

        public bool CanRunAutoTest
        {
            get => canRunAutoTest;
            private set => SetProperty(ref canRunAutoTest, value);
        }

        public string Category
        {
            get => category;
            set => SetProperty(ref category, value);
        }

        public string DeviceInfo
        {
            get => deviceInfo;
            set => SetProperty(ref deviceInfo, value);
        }

        public DelegateCommand DownloadCommand { get; set; }

        /// <summary>
        /// Set by Prism's region handling through IActiveAware. It skips SetProperty, so no
        /// PropertyChanged is raised and IsActiveChanged fires on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                OnIsActiveChanged();
            }
        }

        public bool IsTeslaDeviceConnected
        {
            get => isTeslaDeviceConnected;
            private set => SetProperty(ref isTeslaDeviceConnected, value);
        }

        public bool IsTouchControlVisible
        {
            get => isTouchControlVisible;
            set => SetProperty(ref isTouchControlVisible, value);
        }

        public AudiogramLayout Layout
        {
            get => layout;
            set => SetProperty(ref layout, value);
        }

        public double NoiseLevel
        {
            get => noiseLevel;
            set => SetProperty(ref noiseLevel, value);
        }

        /// <summary>
        /// On a real change only, the new limit is stored in the auto-test settings service and
        /// pushed to the acceptable-noise listener if one exists. Example: from 0 to 40, both are
        /// updated; assigning 40 again does nothing.
        /// </summary>
        public double NoiseLimit
        {
            get => noiseLimit;
            set
            {
                if (SetProperty(ref noiseLimit, value))
                {
                    autoTestSettingService.AcceptableNoiseLimit = NoiseLimit;
                    autoTestAcceptableNoiseLevelListener?.ChangeAcceptanceLevel(NoiseLimit);
                }
            }
        }

        public string? NotificationText
        {
            get => notificationText;
            set => SetProperty(ref notificationText, value);
        }

        /// <summary>
        /// Bound value that drives the notification transition: 1 shows the current message, 0
        /// hides it.
        /// </summary>
        public int NotificationTransitionIndex
        {
            get => transitionIndex;
            set => SetProperty(ref transitionIndex, value);
        }

        public DelegateCommand PrintCommand { get; set; }
        public DelegateCommand PrintPdfCommand { get; set; }

        public ReadingTypeHolderViewModel ReadingTypeHolderVM
        {
            get => readingTypeHolderVM;
            set => SetProperty(ref readingTypeHolderVM, value);
        }

        public ICommand SelectBinaural { get; set; }
        public ICommand SelectLeftEar { get; set; }
        public ICommand SelectRightEar { get; set; }

        /// <summary>
        /// Selecting speech points the shared reading-type view model at the speech holder.
        /// Deselecting changes nothing; the tone setter takes over when it becomes true.
        /// </summary>
        public bool SpeechSelected
        {
            get => speechSelected;
            set
            {
                if (SetProperty(ref speechSelected, value) && value == true)
                {
                    ReadingTypeHolderVM.Model = speechReadingTypeHolder;
                }
            }
        }

        public SpeechTestResultViewModel SpeechTestResultsVM
        {
            get => speechTestResultsVM;
            set => SetProperty(ref speechTestResultsVM, value);
        }

        public ICommand StartAutoTest { get; set; }

        public AudiogramTestType TestType
        {
            get => testType;
            set => SetProperty(ref testType, value);
        }

        public ToneResultViewModel ToneResultVM
        {
            get => toneResultVM;
            set => SetProperty(ref toneResultVM, value);
        }

        /// <summary>
        /// Unlike the speech setter, this one checks readingTypeHolderVM for null, and only
        /// switches the model to the tone holder when the value becomes true.
        /// </summary>
        public bool ToneSelected
        {
            get => toneSelected;
            set
            {
                if (SetProperty(ref toneSelected, value) && value == true && readingTypeHolderVM != null)
                {
                    readingTypeHolderVM.Model = toneReadingTypeHolder;
                }
            }
        }

        public IList Traces
        {
            get => traces;
            internal set => SetProperty(ref traces, value);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Always true, so Prism reuses this one instance for every navigation to the view and
        /// never creates another.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// A "Submodule" parameter of "Speech" selects speech; any other value selects tone and
        /// resets to the left ear. Without that parameter the current selection stays. In each
        /// branch the flag being turned off is set first, so the shared reading-type model ends on
        /// the holder being selected.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext?.Parameters != null
                && navigationContext.Parameters.ContainsKey("Submodule"))
            {
                if (navigationContext.Parameters["Submodule"].ToString() == "Speech")
                {
                    ToneSelected = false;
                    SpeechSelected = true;
                }
                else
                {
                    ToneSelected = true;
                    SpeechSelected = false;
                    SelectEar(Ear.Left);
                }
            }

            // Announces the visible submodule so other parts can react, for example the speech
            // view gives AudiometrySpeech.
            ModuleType selectedModule = ToneSelected ? ModuleType.AudiometryTone : ModuleType.AudiometrySpeech;
            eventAggregator.GetEvent<SelectModule>().Publish(selectedModule);
        }

        /// <summary>
        /// Creates an instance with no dependencies, commands or subscriptions, for derived types.
        /// </summary>
        protected AudiometryViewModel() { }

        /// <summary>
        /// The disposedValue guard makes unregistration happen only once, whether it comes from
        /// Dispose or the finalizer. Without it, the composite sidebar commands would keep
        /// references to these DelegateCommands and could route to this view model.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                sidebarCommands.DownloadCommand.UnregisterCommand(DownloadCommand);
                sidebarCommands.PrintCommand.UnregisterCommand(PrintCommand);
                sidebarCommands.PrintPdfCommand.UnregisterCommand(PrintPdfCommand);


                disposedValue = true;
            }
        }

        ~AudiometryViewModel()
        {
            Dispose(disposing: false);
        }

        /// <summary>
        /// Handles AutoTestStartedEvent by switching to binaural. SelectEar does not forward
        /// Ear.Binaural to userChangedEarNotifier.
        /// </summary>
        private void AutoTestStarted()
        {
            SelectEar(Ear.Binaural); // binaural selected
        }

        /// <summary>
        /// Runs at construction and again on each SettingsSaveEvent. Layout and touch-control
        /// visibility come from settings; the noise limit and pause flag come from the auto-test
        /// setting service. Nothing is refreshed if settings is null.
        /// </summary>
        private void ConfigureFromSettings()
        {
            if (settings != null)
            {
                Layout = settings.AudiogramLayout;
                NoiseLimit = autoTestSettingService.AcceptableNoiseLimit;
                AcceptableNoiseLevelPauseOff = !autoTestSettingService.AcceptableNoisePauseEnabled;
                IsTouchControlVisible = settings.IsTouchControlVisible;
            }
        }

        private void Download()
        {
            popupController.Pop<DownloadAudiogramDataViewModel>();
        }

        private void InitializeCommands()
        {
            SelectLeftEar = new DelegateCommand(() => SelectEar(Ear.Left));
            SelectRightEar = new DelegateCommand(() => SelectEar(Ear.Right));
            SelectBinaural = new DelegateCommand(() => SelectEar(Ear.Both));
            // CanRunAutoTest is lowered around the popup, and ObservesCanExecute re-queries the
            // command on that property change. While it is false the command can't be executed
            // again.
            StartAutoTest = new DelegateCommand(() =>
            {
                CanRunAutoTest = false;
                popupController.Pop<RunLoadItsAutoTestViewModel>();
                CanRunAutoTest = true;
            }).ObservesCanExecute(() => CanRunAutoTest);

            DownloadCommand = new DelegateCommand(Download);
            // The can-execute checks read isPrintOperation, so a print or export already under way
            // blocks both commands.
            PrintCommand = new DelegateCommand(Print, () => !isPrintOperation);
            PrintPdfCommand = new DelegateCommand(PrintPdf, () => !isPrintOperation);

            // The sidebar's composite commands fan out to these commands. Activity is tracked by
            // OnIsActiveChanged, and Dispose undoes this registration.
            sidebarCommands.DownloadCommand.RegisterCommand(DownloadCommand);
            sidebarCommands.PrintCommand.RegisterCommand(PrintCommand);
            sidebarCommands.PrintPdfCommand.RegisterCommand(PrintPdfCommand);
        }

        /// <summary>
        /// Runs at startup with a null sender and on each main-test change. The outgoing test first
        /// receives the current chart data. If it was visible it is then put back as a comparison
        /// overlay, and the new test, if visible, is removed from the overlays and set as the main
        /// test instead. Example: main A and visible B, switching to B, gives A as an overlay and B
        /// as the main test. An unparseable or null new test clears the main test in both view
        /// models.
        /// </summary>
        private void MainTestChanged(object sender, StagingTest newTest)
        {
            // Reference comparison: assigning the same test again does nothing, so no data is
            // flushed and no overlay changes.
            if (newTest != currentTest)
            {
                // Runs before currentTest changes, so edits on the chart land in the test being
                // left. At first call currentTest is null.
                fillStagingTestDataService.FillAudiometryData(currentTest, SpeechTestResultsVM, ToneResultVM);

                if (newTest != null && audiogramParser.CanParse(newTest.Data))
                {
                    if (presentedTestService.VisibleTests.Contains(currentTest))
                    {
                        toneResultVM.AddTest(currentTest);
                        speechTestResultsVM.AddTest(currentTest);
                    }

                    currentTest = newTest;

                    // CanParse has already passed, but the parsed test is only shown if TryParse
                    // succeeds. A failure leaves currentTest set with the result view models
                    // unchanged.
                    if (audiogramParser.TryParse(currentTest.Data, out currentAudiometryTest))
                    {
                        if (presentedTestService.VisibleTests.Contains(newTest))
                        {
                            toneResultVM.RemoveTest(newTest);
                            speechTestResultsVM.RemoveTest(newTest);
                        }

                        toneResultVM.SetTest(currentTest);
                        speechTestResultsVM.SetTest(currentTest);
                    }
                }
                else
                {
                    currentTest = null;
                    currentAudiometryTest = null;
                    toneResultVM.SetTest(null);
                    speechTestResultsVM.SetTest(null);
                }
            }
        }

        private void NotificationService_HideNotificationRequest(object sender, EventArgs e)
        {
            NotificationTransitionIndex = 0;
        }

        /// <summary>
        /// The sender is cast to NotificationService to read its current message, so this handler
        /// expects only that service to raise the event.
        /// </summary>
        private void NotificationService_ShowNotificationRequest(object sender, EventArgs e)
        {
            NotificationText = ((NotificationService)sender).CurrentMessage;
            NotificationTransitionIndex = 1;
        }

        private void OnAutoTestFinished(bool running)
        {
            AutoTesting = running;
        }

        /// <summary>
        /// Forwards activity to the three sidebar commands. A composite command that monitors
        /// activity then acts only on the commands of the active view. Needs InitializeCommands to
        /// have run, or the command properties are null.
        /// </summary>
        private void OnIsActiveChanged()
        {
            DownloadCommand.IsActive = IsActive;
            PrintCommand.IsActive = IsActive;
            PrintPdfCommand.IsActive = IsActive;
            IsActiveChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Runs at startup if connected and on every ready change. The condition assigns
        /// IsTeslaDeviceConnected from the notifier and then tests it. A connected device also gets
        /// the calibration-reminder check; either state shows one toast.
        /// </summary>
        private void OnIsDeviceReadyChanged()
        {
            ToastNotification notification;
            if (IsTeslaDeviceConnected = deviceIsConnectedChangedNotifier.IsDeviceConnected)
            {
                notification = ToastNotificationBuilder
                    .Init()
                    .SetTitle(Resources.ModelONE)
                    .SetMessage(Resources.Device_connected)
                    .Build();
                CheckCalibrationReminder();
            }
            else
            {
                notification = ToastNotificationBuilder
                    .Init()
                    .SetTitle(Resources.ModelONE)
                    .SetMessage(Resources.Device_disconnected)
                    .Build();
            }
            notificationManager.Show(notification);
        }

        /// <summary>
        /// Copies the monitor's latest reading into the bound NoiseLevel on every RoomNoiseChanged.
        /// </summary>
        private void OnRoomSoundUpdated()
        {
            NoiseLevel = roomNoiseMonitorValueProvider.RoomNoise;
        }

        /// <summary>
        /// Subscribes to settings saves, app exit and auto-test start. If a main test already
        /// exists it is shown at once, before subscribing to the test service's events. The
        /// eventAggregator and presentedTestService calls are null-guarded; notificationService is
        /// not.
        /// </summary>
        private void PrepareEvents()
        {
            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(ConfigureFromSettings);
            eventAggregator?.GetEvent<OnAppExitBeforeDisposing>().Subscribe(SaveSettings);
            eventAggregator?.GetEvent<AutoTestStartedEvent>().Subscribe(AutoTestStarted);

            if (presentedTestService != null)
            {
                if (presentedTestService.MainTest != null)
                {
                    MainTestChanged(null, presentedTestService.MainTest);
                }

                presentedTestService.MainTestChangedEvent += MainTestChanged;
                presentedTestService.VisibleTestAdded += VisibleTestAdded;
                presentedTestService.VisibleTestRemoved += VisibleTestRemoved;
            }
            notificationService.ShowNotificationRequest += NotificationService_ShowNotificationRequest;
            notificationService.HideNotificationRequest += NotificationService_HideNotificationRequest;
        }

        /// <summary>
        /// Hooks the pre-save event and creates the shared reading-type view model and both result
        /// view models. The speech view model gets ToneResultVM.VisibleReadingSets, so the tone
        /// view model must be built first. Ends with tone selected, which also points the
        /// reading-type model at the tone holder.
        /// </summary>
        private void PrepareTestVMs()
        {
            if (storageService != null)
            {
                storageService.PrepareTestBeforeSaveEvent += StorageServiceOnPrepareTestBeforeSaveEvent;
            }

            if (readingTypeHolderProvider != null)
            {
                toneReadingTypeHolder = readingTypeHolderProvider.ToneReadingTypeHolder;
                speechReadingTypeHolder = readingTypeHolderProvider.SpeechReadingTypeHolder;

                speechReadingTypeHolder.ConductionType = ConductionType.Air; //no exceptions on speech
            }

            ReadingTypeHolderVM = new ReadingTypeHolderViewModel(settings, eventAggregator);

            ToneResultVM = new ToneResultViewModel(
                eventAggregator,
                popupController,
                settings,
                toneReadingTypeHolder,
                audiogramParser,
                readingSetVmFactory,
                testColorProvider,
                readingSetViewModelLocator,
                deviceControllerProvider,
                loudSoundMessageService,
                audiometryTestCopyService,
                autoTestSettingService,
                testingProhibitedService,
                audiogramCursorPositionService,
                manualTonePlayer,
                patientResponseService,
                frequencyStepMonitor,
                runner,
                autoTestPauseNotifier
            );

            SpeechTestResultsVM = new SpeechTestResultViewModel(
                speechReadingTypeHolder,
                eventAggregator, settings,
                ToneResultVM.VisibleReadingSets,
                audiogramParser,
                testColorProvider,
                readingSetViewModelLocator,
                srtProvider,
                normCurvesVmServiceFactory);

            ToneSelected = true;
        }

        /// <summary>
        /// Writes current chart data into the main test, then opens the print preview popup for it.
        /// The finally block resets the flag even if the fill or the popup throws.
        /// </summary>
        private void Print()
        {
            try
            {
                isPrintOperation = true;
                fillStagingTestDataService.FillAudiometryData(currentTest, SpeechTestResultsVM, ToneResultVM);
                this.popupController.Pop(
                    new PrintPreviewViewModel(printoutBuilder, currentTest, logger, printPreviewBlockOnRedrawService, audPrintPreviewAddonViewModel));
            }
            finally
            {
                isPrintOperation = false;
            }
        }

        /// <summary>
        /// Same fill step as Print, so the exported PDF reflects unsaved chart edits before the
        /// export popup opens for the main test.
        /// </summary>
        private void PrintPdf()
        {
            try
            {
                isPrintOperation = true;
                fillStagingTestDataService.FillAudiometryData(currentTest, SpeechTestResultsVM, ToneResultVM);
                this.popupController.Pop(new PdfExportViewModel(currentTest, printoutBuilder, audPrintPreviewAddonViewModel));
            }
            finally
            {
                isPrintOperation = false;
            }
            
        }

        /// <summary>
        /// Runs on OnAppExitBeforeDisposing so the auto-test settings, including the noise limit,
        /// are persisted at exit.
        /// </summary>
        private void SaveSettings()
        {
            autoTestSettingService.Save();
        }

        /// <summary>
        /// Shows the reminder only when the service says so. The toast stays until closed and
        /// clicks don't close it. Only "don't remind me" has a handler, which disables the
        /// reminder; the other button has no action here.
        /// </summary>
        private void CheckCalibrationReminder()
        {
            if (calibrationReminderService.CheckShowingReminder())
            {
                ToastNotification toast = ToastNotificationBuilder
                    .Init()
                    .SetTitle(Resources.ModelONE)
                    .SetMessage(Resources.Device_needs_calibration)
                    .SetNotificationType(NotificationType.Information)
                    .SetLeftButtonText(Resources.Remind_me)
                    .SetRightButtonText(Resources.Dont_remind_me)
                    .SetOnRightClick(() =>
                    {
                        calibrationReminderService.DisableReminder();
                    })
                    .SetExpirationTime(NotificationExpiration.Indefinite)
                    .SetCloseOnClick(false)
                    .Build();

                notificationManager.Show(toast);
            }
        }

        /// <summary>
        /// Routes the ear to the speech results when speech is selected, and otherwise to the
        /// shared reading-type view model. Any ear but Ear.Binaural is also reported to
        /// userChangedEarNotifier. Example: left goes to both; binaural from an auto-test start
        /// goes only to the view model.
        /// </summary>
        private void SelectEar(Ear ear)
        {
            if (speechSelected)
            {
                SpeechTestResultsVM.SelectedEar = ear;
            }
            else
            {
                readingTypeHolderVM.SelectedEar = ear;
                readingTypeHolderVM.SelectedEar = ear;
            }

            if (ear != Ear.Binaural)
            {
                userChangedEarNotifier.SelectedEar = ear;
            }
        }

        /// <summary>
        /// Raised by the storage service before a test is saved, so the chart's current readings
        /// are included in what gets saved.
        /// </summary>
        private void StorageServiceOnPrepareTestBeforeSaveEvent(StagingTest test)
        {
            TakeReadingSetsFromChart(test);
        }

        /// <summary>
        /// Null tests and tests marked read-only are skipped, so their stored data is never
        /// overwritten from the chart.
        /// </summary>
        private void TakeReadingSetsFromChart(StagingTest? stagingTest)
        {
            if (stagingTest != null && stagingTest.IsReadOnly == false)
            {
                fillStagingTestDataService.FillAudiometryData(stagingTest,
                  speechTestResultsVM,
                  toneResultVM);
            }
        }

        /// <summary>
        /// The main test is already shown through SetTest, so it is kept out of the comparison
        /// overlays. Any other visible test is added to both the tone and speech results.
        /// </summary>
        private void VisibleTestAdded(object sender, StagingTest e)
        {
            if (presentedTestService.MainTest != e)
            {
                toneResultVM.AddTest(e);
                speechTestResultsVM.AddTest(e);
            }
        }

        /// <summary>
        /// Mirrors VisibleTestAdded: the main test is skipped because it was never added as an
        /// overlay.
        /// </summary>
        private void VisibleTestRemoved(object sender, StagingTest e)
        {
            if (presentedTestService.MainTest != e)
            {
                toneResultVM.RemoveTest(e);
                speechTestResultsVM.RemoveTest(e);
            }
        }
    }
}
