/*
 * Turns parsed staging tests into chart-ready reading-set view models for the tone audiogram and
 * relays live device, cursor, patient-button and auto-test state to the view. Two dictionaries
 * link each shown staging test to its reading sets and each set back to its test. AddTest,
 * SetTest, RemoveTest and UpdateStagingTest keep both dictionaries in step with
 * VisibleReadingSets. The current test (SetTest) shows its sets as selected with per-ear main
 * brushes, while tests added with AddTest show as checked comparison sets in a non-main color. The
 * add and remove commands edit readings in selected sets, then MarkAsEdited updates the owning
 * test's source type and publishes ReadingsCollecionChanged with the current test.
 */
using Bralera.Common.Services;
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.TestRunner;
using TeslaIntegration.DeviceController;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Extensions;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.Audiometry.ReadingTypesTranslations;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.TonePlayer;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Providers;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using IA.Common.CommonTools.CollectionTools;
using ObdeVex.Modules.Audiometer.Models;
using TeslaIntegration.Connection;
using TeslaIntegration.Interfaces;
using ObdeVex.Modules.Audiometer.Events;
using ObdeVex.Modules.Common.Events;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Modules.Audiometer.ViewModels.Tone
{
    /// <summary>
    /// Holds all audiometry results like curves or points. 
    /// </summary>
    public class ToneResultViewModel : BindableBase
    {
        #region Services

        /// <summary>
        /// Assigned only when the constructor receives a service. The edited values are pushed into
        /// it, and its change events copy them back. Because SetProperty returns false for an
        /// unchanged value, that round trip stops after one pass.
        /// </summary>
        private readonly AudiogramCursorPositionService audiogramCursorPositionService;
        #endregion // Services
        #region Constructors

        #region Ctor

        /// <summary>
        /// Nearly every subscription is made only when its source is non-null, so the view model
        /// can be built with just the services a screen supplies. The commands are created before
        /// settings are read. Settings then override the initial Binaural ear.
        /// </summary>
        public ToneResultViewModel(IEventAggregator eventAggregator, IPopupController popupController,
            SettingsService settings, ReadingTypeHolder readingTypeHolder, AudiogramParser audiogramParser,
            ReadingSetVmFactory readingSetVmFactory, TestColorProvider testColorProvider,
            ReadingSetViewModelLocator readingSetViewModelLocator, DeviceControllerProvider deviceControllerProvider,
            LoudSoundMessageService loudSoundMessageService, AudiometryTestCopyService audiometryTestCopyService,
            IAutoTestSettingService autoTestSettingService, TestingProhibitedService testProhibitionService,
            AudiogramCursorPositionService audiogramCursorPositionService = null,
            ManualTonePlayer manualTonePlayer = null,
            IPatientResponseService patientResponseService = null,
            FrequencyStepMonitor frequencyStepMonitor = null, Runner runner = null, AutoTestPauseNotifier autoTestPauseNotifier = null)
        {
            // The runner's running flag drives IsAutoTesting and also adds or clears the
            // minimal-threshold curve in GenericCurves.
            if (runner != null)
            {
                runner.AutoTestRunningChanged += OnAutoTestRunningChanged;
            }
            if (autoTestPauseNotifier != null)
            {
                // Pause and resume only flip IsAutoTesting and leave GenericCurves untouched.
                // Resuming sets true, which resets the manual tone player through the
                // IsAutoTesting setter.
                autoTestPauseNotifier.OnPauseAutoTest = () => { IsAutoTesting = false; };
                autoTestPauseNotifier.OnResumeAutoTest = () => { IsAutoTesting = true; };
            }

            // This is assigned before SelectedEar is first set, so the SelectedEar setter can
            // already write the ear back into the holder.
            ReadingTypeHolder = readingTypeHolder;
            if (loudSoundMessageService != null)
            {
                loudSoundMessageService.ShowMessageChanged += OnShowLoundMessageChanged;
            }

            this.testProhibitionService = testProhibitionService;
            this.popupController = popupController;
            this.settings = settings;
            this.audiogramParser = audiogramParser;
            this.readingSetVmFactory = readingSetVmFactory;
            this.testColorProvider = testColorProvider;
            this.readingSetViewModelLocator = readingSetViewModelLocator;
            this.manualTonePlayer = manualTonePlayer;
            this.audiometryTestCopyService = audiometryTestCopyService;

            // Frequency and intensity changes share one handler, which rereads both values. A
            // change to either one therefore refreshes both edited values.
            if (audiogramCursorPositionService != null)
            {
                this.audiogramCursorPositionService = audiogramCursorPositionService;
                audiogramCursorPositionService.FrequencyChanged += OnCursorPositionChanged;
                audiogramCursorPositionService.IntensityChanged += OnCursorPositionChanged;

                // A change in playing state also refreshes PlayedFrequency and PlayedIntensity, so
                // the played marker uses the service's latest position.
                audiogramCursorPositionService.PlayedFrequencyChanged += OnPlayedPositionChanged;
                audiogramCursorPositionService.PlayedIntensityChanged += OnPlayedPositionChanged;
                audiogramCursorPositionService.IsPlayingSoundChanged +=
                    OnPlayedPositionChanged;
            }

            this.patientResponseService = patientResponseService;

            if (patientResponseService != null)
            {
                patientResponseService.IsPatientButtonPressedChanged +=
                    PatientResponseService_IsPatientButtonPressedChanged;
            }

            this.frequencyStepMonitor = frequencyStepMonitor;

            if (frequencyStepMonitor != null)
            {
                frequencyStepMonitor.CurrentSpeakerSideChanged += FrequencyStepMonitor_CurrentSpeakerSideChanged;
                frequencyStepMonitor.CurrentLevelChanged += FrequencyStepMonitor_CurrentLevelChanged;
                frequencyStepMonitor.FrequencyChanged += FrequencyStepMonitor_FrequencyChanged;
                frequencyStepMonitor.IsAcceptableNoiseLimitExceededChanged +=
                    FrequencyStepMonitor_IsAcceptableNoiseLimitExceededChanged;
            }

            // If a controller is already available it is wired at once; otherwise WireUpDevice
            // waits for DeviceControllerAvailable. ControllerInControlChanged moves the channel
            // subscription to whichever controller takes control.
            if (deviceControllerProvider != null)
            {
                this.deviceControllerProvider = deviceControllerProvider;

                if (deviceControllerProvider.IsDeviceControllerAvailable)
                {
                    WireUpDevice();
                }

                deviceControllerProvider.DeviceControllerAvailable += WireUpDevice;
                deviceControllerProvider.ControllerInControlChanged += ControllerChanged;
            }

            // This is the default for a view model built without settings; the settings block
            // below replaces it.
            SelectedEar = Ear.Binaural;

            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<IconsSetChanged>().Subscribe(IconsSetChanged);
            }

            if (eventAggregator != null)
            {
                // StagingTestUpdated rebuilds the sets only when the updated test is the current
                // one; see UpdateStagingTest.
                eventAggregator.GetEvent<StagingTestUpdated>().Subscribe(UpdateStagingTest);
            }

            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(SettingsSaved);
            }

            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<SettingsCancelEvent>().Subscribe(SettingsCanceled);
            }

            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<AudiobandsChanged>().Subscribe(AudiobandsChanged);
            }

            InitializeCommands();

            if (readingTypeHolder != null)
            {
                // The filter matches tone readings at the current EditedFrequency, read each time
                // the filter runs, for the holder's ear and conduction type. Aided type is
                // compared except for bone conduction, which ignores it. Any other object type
                // gives false.
                RemovedReadingFilter = vm =>
                {
                    ToneReadingViewModel tmp = vm as ToneReadingViewModel;
                    return tmp != null &&
                           ConductionTypeResolver.ResolveForTone(tmp.SpeechReadingType) ==
                               readingTypeHolder.ConductionType &&
                           tmp.Frequency == EditedFrequency && tmp.Ear == ReadingTypeHolder.SelectedEar &&
                           (tmp.AidedType == readingTypeHolder.AidedType ||
                            readingTypeHolder.ConductionType == ConductionType.Bone);
                };
            }

            if (settings != null)
            {
                DecibelScaleImagesVisible = settings.DecibelScaleImagesVisible;
                SpeechBananaVisible = settings.SpeechBananaVisible;
                NormativeRegionsVisible = settings.NormativeRegionsVisible;
                IconsSet = settings.IconsSet;
                Audiobands = settings.Audiobands;
                // Right is chosen only when both ears share one graph in presenter mode. For
                // example, BothEarsOnSameGraph in interrupter mode still gives Binaural.
                SelectedEar = settings.AudiogramLayout == AudiogramLayout.BothEarsOnSameGraph &&
                              settings.DevicePresenterMode == PresenterMode.Presenter
                    ? Ear.Right
                    : Ear.Binaural;
                IsBothEarsOnTheSameGraph = settings.AudiogramLayout == AudiogramLayout.BothEarsOnSameGraph;
                SimpleDisplay = settings.SimpleDisplay;
            }

            if (autoTestSettingService != null)
            {
                this.autoTestSettingService = autoTestSettingService;
            }

            this.eventAggregator = eventAggregator;

            if (readingTypeHolder != null)
            {
                // Holder changes are copied into ConductionType, SelectedEar and AidedType. Their
                // setters write back to the holder, but the values already match, so no further
                // change is raised.
                readingTypeHolder.ReadingTypeModelChanged += ReadingTypeHolder_ReadingTypeModelChanged;
            }
        }

        /// <summary>
        /// Leaves every service null and creates no commands, so most members cannot run on an
        /// instance built this way without extra setup.
        /// </summary>
        protected ToneResultViewModel()
        {
        }

        #endregion // Ctor
        #endregion // Constructors

        /// <summary>
        /// The ear comparison must happen before SelectedEar is overwritten below. In interrupter
        /// mode, an ear change first finishes the manual player's first-set processing. The handler
        /// expects settings and the manual tone player to be present.
        /// </summary>
        private void ReadingTypeHolder_ReadingTypeModelChanged(object sender, EventArgs e)
        {
            if (SelectedEar != readingTypeHolder.SelectedEar &&
                settings.DevicePresenterMode == PresenterMode.Interrupter)

            {
                manualTonePlayer.FinishInterrupterFirstSetProcessing(true);
            }
            ConductionType = readingTypeHolder.ConductionType;
            SelectedEar = readingTypeHolder.SelectedEar;
            AidedType = readingTypeHolder.AidedType;
        }


        #region Fields

        /// <summary>
        /// Holds eighteen ear, conduction and aided combinations, and CreateBaseReadingSets builds
        /// exactly one set per entry, in this order. Bone appears only unaided for left and right,
        /// and Binaural only for air and free field.
        /// </summary>
        private readonly IEnumerable<Tuple<Ear, ConductionType, AidedType>> presentedTestsTypes =
            new List<Tuple<Ear, ConductionType, AidedType>>()
            {
                new Tuple<Ear, ConductionType, AidedType>(Ear.Left, ConductionType.Air, AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Left, ConductionType.Bone, AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Left, ConductionType.FreeField, AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Left, ConductionType.Warble, AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Right, ConductionType.Air, AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Right, ConductionType.Bone, AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Right, ConductionType.FreeField, AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Right, ConductionType.Warble, AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Right, ConductionType.Air, AidedType.Aided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Left, ConductionType.Air, AidedType.Aided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Right, ConductionType.FreeField, AidedType.Aided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Left, ConductionType.FreeField, AidedType.Aided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Right, ConductionType.Warble, AidedType.Aided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Left, ConductionType.Warble, AidedType.Aided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Binaural, ConductionType.Air, AidedType.Aided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Binaural, ConductionType.Air,
                    AidedType.Unaided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Binaural, ConductionType.FreeField, AidedType.Aided),
                new Tuple<Ear, ConductionType, AidedType>(Ear.Binaural, ConductionType.FreeField,
                    AidedType.Unaided)
            };

        /// <summary>
        /// This is the reverse lookup MarkAsEdited uses to find the test whose source type changes.
        /// Sets created on the fly by AddReadingRequestMethod are never entered here.
        /// </summary>
        private readonly Dictionary<BaseReadingSetViewModel, StagingTest> viewModelToStagingTest =
            new Dictionary<BaseReadingSetViewModel, StagingTest>();

        /// <summary>
        /// Holds every staging test that has sets on the chart, with all of its sets. Most mutating
        /// paths update this map, viewModelToStagingTest and VisibleReadingSets together.
        /// </summary>
        private readonly Dictionary<StagingTest, IEnumerable<BaseReadingSetViewModel>> visibleTestToViewModel =
            new Dictionary<StagingTest, IEnumerable<BaseReadingSetViewModel>>();

        private ManualTonePlayer manualTonePlayer;
        private IPatientResponseService patientResponseService;
        private DelegateCommand addReadingRequest;

        /// <summary>
        /// This is the first channel of the controller now in control. Its LocalFieldChanged
        /// subscription moves whenever control changes.
        /// </summary>
        private DeviceChannelController activeChannel;
        private AidedType aidedType;

        private Audiobands audiobands;

        private AudiogramParser audiogramParser;
        private IAutoTestSettingService autoTestSettingService;

        private AudiometryTestCopyService audiometryTestCopyService;
        private ObservableCollection<GenericCurveViewModel> genericCurves = new ObservableCollection<GenericCurveViewModel>();
        private DeviceControllerProvider deviceControllerProvider;
        private DelegateCommand<ToneReadingViewModel> removeReadingRequest;
        private IEventAggregator eventAggregator;
        private FrequencyStepMonitor frequencyStepMonitor;
        private ConductionType conductionType;
        private AudiometryTest currentAudTest;
        private SpeakerSide currentAutoTestingEar;
        private StagingTest currentTest;
        private bool decibelScaleImagesVisible;

        private double editedDecibelsLevel;

        private double editedFrequency;
        private Dictionary<uint, double> headphonesRange;

        private IconSets iconsSet;

        private bool isAutoTesting;

        private bool isBothEarsOnTheSameGraph;

        private bool isEditing;

        private bool isManualPlayerAvailable;

        private bool isPatientResponse;

        private bool isPlayingSound;

        private bool isTeslaLikeDeviceConnected;

        /// <summary>
        /// Stores the ear shown before the last RequestEarSelection. Saving or cancelling settings
        /// returns to it unless the current ear is Binaural.
        /// </summary>
        private Ear lastSelectedEar;

        private bool noiseLimitExceeded;

        private bool normativeRegionsVisible;

        private DelegateCommand<Ear?> requestEarSelection;
        private Ear selectedEar;

        private bool showLoudSoundPresentedMessage;

        private bool simpleDisplay;

        private bool speechBananaVisible;
        private DelegateCommand stopManualPlayToneRequest;
        private float testedDecibelsLevel;
        private int testedFrequency;
        private DelegateCommand<bool?> toneSwitchChanged;
        private Ear playbackEar;
        private double playedFrequency;
        private double playedIntensity;
        private IPopupController popupController;
        private ReadingSetViewModelLocator readingSetViewModelLocator;

        private ReadingSetVmFactory readingSetVmFactory;

        private ReadingTypeHolder readingTypeHolder;

        private Func<INotifyPropertyChanged, bool> removedReadingFilter;

        private SettingsService settings;

        private TestColorProvider testColorProvider;

        private TestingProhibitedService testProhibitionService;

        private ObservableCollection<BaseReadingSetViewModel> visibleReadingSets =
            new ObservableCollection<BaseReadingSetViewModel>();

        #endregion // Fields

        #region Properties

        public DelegateCommand AddReadingRequest
        {
            get { return addReadingRequest; }
            set { SetProperty(ref addReadingRequest, value); }
        }

        public AidedType AidedType
        {
            get { return aidedType; }
            set { SetProperty(ref aidedType, value); }
        }

        public Audiobands Audiobands
        {
            get { return audiobands; }
            set { SetProperty(ref audiobands, value); }
        }

        /// <summary>
        /// Writes back to the holder only when the value really changes, which stops a loop with
        /// ReadingTypeHolder_ReadingTypeModelChanged.
        /// </summary>
        public ConductionType ConductionType
        {
            get { return conductionType; }
            set { if (SetProperty(ref conductionType, value) && readingTypeHolder != null) readingTypeHolder.ConductionType = conductionType;}
        }

        public SpeakerSide CurrentAutoTestingEar
        {
            get { return currentAutoTestingEar; }
            private set { SetProperty(ref currentAutoTestingEar, value); }
        }

        /// <summary>
        /// Saves the setting only when the value changes. The field starts false, so the
        /// constructor's assignment saves at once when the stored value is true.
        /// </summary>
        public bool DecibelScaleImagesVisible
        {
            get { return decibelScaleImagesVisible; }
            set
            {
                SetProperty(ref decibelScaleImagesVisible, value, () =>
                {
                    settings.DecibelScaleImagesVisible = DecibelScaleImagesVisible;
                    settings.Save();
                });
            }
        }

        public ICommand DownloadCommand { get; set; }

        public double EditedDecibelsLevel
        {
            get { return editedDecibelsLevel; }
            set
            {
                // Pushes to the cursor service only on a real change; OnCursorPositionChanged sets
                // it back to the same value, which ends the cycle.
                if (SetProperty(ref editedDecibelsLevel, value) && audiogramCursorPositionService != null)
                {
                    audiogramCursorPositionService.Intensity = value;
                }
            }
        }

        public double EditedFrequency
        {
            get { return editedFrequency; }
            set
            {
                if (SetProperty(ref editedFrequency, value) && audiogramCursorPositionService != null)
                {
                    audiogramCursorPositionService.Frequency = value;
                }
            }
        }

        public ObservableCollection<GenericCurveViewModel> GenericCurves
        {
            get { return genericCurves; }
            set { SetProperty(ref genericCurves, value); }
        }

        /// <summary>
        /// Passes the range only to air-conduction sets visible at the moment of the change. Sets
        /// added later do not receive it from here.
        /// </summary>
        public Dictionary<uint, double> HeadphonesRange
        {
            get { return headphonesRange; }
            set
            {
                if (SetProperty(ref headphonesRange, value))
                {
                    foreach (BaseReadingSetViewModel vm in VisibleReadingSets.Where(x =>
                                 x.ConductionType == ConductionType.Air))
                    {
                        vm.SetHeadphonesRanges(headphonesRange);
                    }
                }
            }
        }

        public IconSets IconsSet
        {
            get { return iconsSet; }
            set { SetProperty(ref iconsSet, value); }
        }

        public bool IsAutoTesting
        {
            get { return isAutoTesting; }
            set
            {
                // Only the switch to true resets the manual tone player, so a player must be
                // present whenever an auto test starts.
                if (SetProperty(ref isAutoTesting, value) && isAutoTesting)
                {
                    manualTonePlayer.Reset();
                }
            }
        }

        public bool IsBothEarsOnTheSameGraph
        {
            get { return isBothEarsOnTheSameGraph; }
            set { SetProperty(ref isBothEarsOnTheSameGraph, value); }
        }

        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                // isManualPlayerAvailable follows IsEditing and, together with isAutoTesting,
                // gates whether the device state counts as playing. Entering edit mode resets the
                // player and sets it back to interrupter first-set intensity.
                if (SetProperty(ref isEditing, value))
                {
                    isManualPlayerAvailable = IsEditing;

                    if (IsEditing)
                    {
                        manualTonePlayer.Reset();
                        manualTonePlayer.SetIsInterrupterFirstSetIntensivity();
                    }
                }
            }
        }

        public bool IsPatientResponse
        {
            get { return isPatientResponse; }
            set { SetProperty(ref isPatientResponse, value); }
        }

        public bool IsPlayingSound
        {
            get { return isPlayingSound; }
            private set { SetProperty(ref isPlayingSound, value); }
        }

        public bool IsTeslaLikeDeviceConnected
        {
            get { return isTeslaLikeDeviceConnected; }
            set { SetProperty(ref isTeslaLikeDeviceConnected, value); }
        }

        public bool NoiseLimitExceeded
        {
            get { return noiseLimitExceeded; }
            private set { SetProperty(ref noiseLimitExceeded, value); }
        }

        public bool NormativeRegionsVisible
        {
            get { return normativeRegionsVisible; }
            set
            {
                SetProperty(ref normativeRegionsVisible, value, () =>
                {
                    settings.NormativeRegionsVisible = NormativeRegionsVisible;
                    settings.Save();
                });
            }
        }

        public Ear PlaybackEar
        {
            get { return playbackEar; }
            private set { SetProperty(ref playbackEar, value); }
        }

        public double PlayedFrequency
        {
            get { return playedFrequency; }
            private set { SetProperty(ref playedFrequency, value); }
        }

        public double PlayedIntensity
        {
            get { return playedIntensity; }
            private set { SetProperty(ref playedIntensity, value); }
        }

        public ReadingTypeHolder ReadingTypeHolder
        {
            get { return readingTypeHolder; }
            set { SetProperty(ref readingTypeHolder, value); }
        }

        public Func<INotifyPropertyChanged, bool> RemovedReadingFilter
        {
            get { return removedReadingFilter; }
            set { SetProperty(ref removedReadingFilter, value); }
        }

        public DelegateCommand<ToneReadingViewModel> RemoveReadingRequest
        {
            get { return removeReadingRequest; }
            set { SetProperty(ref removeReadingRequest, value); }
        }

        public DelegateCommand<Ear?> RequestEarSelection
        {
            get { return requestEarSelection; }
            set { SetProperty(ref requestEarSelection, value); }
        }

        public Ear SelectedEar
        {
            get { return selectedEar; }
            set
            {
                // Like ConductionType, this writes back to the holder only on a real change.
                if (SetProperty(ref selectedEar, value) && readingTypeHolder != null) readingTypeHolder.SelectedEar = selectedEar;
            }
        }

        public bool ShowLoudSoundPresentedMessage
        {
            get { return showLoudSoundPresentedMessage; }
            set { SetProperty(ref showLoudSoundPresentedMessage, value); }
        }

        public bool SimpleDisplay
        {
            get { return simpleDisplay; }
            set { SetProperty(ref simpleDisplay, value); }
        }

        public bool SpeechBananaVisible
        {
            get { return speechBananaVisible; }
            set
            {
                SetProperty(ref speechBananaVisible, value, () =>
                {
                    settings.SpeechBananaVisible = SpeechBananaVisible;
                    settings.Save();
                });
            }
        }

        public DelegateCommand StopManualPlayToneRequest
        {
            get { return stopManualPlayToneRequest; }
            set { SetProperty(ref stopManualPlayToneRequest, value); }
        }

        public float TestedDecibelsLevel
        {
            get { return testedDecibelsLevel; }
            private set { SetProperty(ref testedDecibelsLevel, value); }
        }

        public int TestedFrequency
        {
            get { return testedFrequency; }
            private set { SetProperty(ref testedFrequency, value); }
        }

        public DelegateCommand<bool?> ToneSwitchChanged
        {
            get { return toneSwitchChanged; }
            set { SetProperty(ref toneSwitchChanged, value); }
        }

        public ObservableCollection<BaseReadingSetViewModel> VisibleReadingSets
        {
            get { return visibleReadingSets; }
            set { SetProperty(ref visibleReadingSets, value); }
        }

        #endregion // Properties

        #region Public Methods

        /// <summary>
        /// A new test is parsed and shown as checked, unselected comparison sets. A test that fails
        /// to parse adds nothing. A test already shown is re-checked and recolored with its
        /// non-main color instead of being rebuilt.
        /// </summary>
        public void AddTest(StagingTest test)
        {
            if (test == null) return;
            if (!visibleTestToViewModel.ContainsKey(test))
            {
                AudiometryTest parsedTests;
                if (test != null && audiogramParser.TryParse(test.Data, out parsedTests))
                {
                    IEnumerable<BaseReadingSetViewModel> testsVMs =
                        CreateBaseReadingSets(test, parsedTests, false, true);
                    visibleTestToViewModel.Add(test, testsVMs);
                    // Each new set is registered against its test so edits made through it can be
                    // traced back by MarkAsEdited.
                    testsVMs.ForEach(e => viewModelToStagingTest.Add(e, test));
                    VisibleReadingSets.AddRange(testsVMs);
                }
            }
            else
            {
                foreach (BaseReadingSetViewModel visibleTest in visibleTestToViewModel[test])
                {
                    visibleTest.IsChecked = true;
                    visibleTest.Brush = testColorProvider.GetNonMainColor(test);
                }
            }
        }

        public void DeviceConnected(DeviceController deviceController)
        {
            // The range comes from the first channel only, and a controller with no channels fails
            // on this index.
            HeadphonesRange = HeadphonesRangeProvider.GetRange(deviceController?.Channels[0]);
            IsTeslaLikeDeviceConnected = deviceController.IsConnected;
        }

        public void DeviceDisconnected()
        {
            IsTeslaLikeDeviceConnected = false;
            HeadphonesRange = null;
        }

        /// <summary>
        /// Only selected sets count, which means the current test's sets plus any set created by
        /// AddReadingRequestMethod.
        /// </summary>
        public virtual List<ReadingSet> GetCurrentReadingSets()
        {
            return Tools.ModelGeneration.GetCurrentReadingSets(VisibleReadingSets.Where(e => e.IsSelected));
        }

        public void RemoveTest(StagingTest test)
        {
            // An unknown test is ignored. A null test throws from the dictionary lookup.
            if (visibleTestToViewModel.TryGetValue(test, out IEnumerable<BaseReadingSetViewModel> cursors))
            {
                foreach (BaseReadingSetViewModel cursor in cursors)
                {
                    VisibleReadingSets.Remove(cursor);
                    viewModelToStagingTest.Remove(cursor);
                }

                visibleTestToViewModel.Remove(test);
            }
        }

        public void SetTest(StagingTest test)
        {
            // Setting the same test again does nothing, so selections and colors are not reset.
            if (currentTest == test) return;

            if (currentTest != null && visibleTestToViewModel.ContainsKey(currentTest))
            {
                // Iterates over a copy, because sets are removed from and re-added to the
                // collection inside the loop. Checked sets are moved to the end and stay as
                // comparisons. An unchecked set removes itself and drops the whole previous test
                // from both maps. For example, a test made current without AddTest has all
                // eighteen sets unchecked, so they all leave the view.
                foreach (BaseReadingSetViewModel tmpBaseReadingSetViewModel in visibleTestToViewModel[currentTest]
                             .ToList())
                {
                    tmpBaseReadingSetViewModel.IsSelected = false;
                    visibleReadingSets.Remove(tmpBaseReadingSetViewModel);
                    if (tmpBaseReadingSetViewModel.IsChecked)
                    {
                        visibleReadingSets.Add(tmpBaseReadingSetViewModel);
                    }
                    else if (visibleTestToViewModel.ContainsKey(currentTest))
                    {
                        visibleTestToViewModel[currentTest]
                            .ForEach(e => viewModelToStagingTest.Remove(e));
                        visibleTestToViewModel.Remove(currentTest);
                    }
                }
            }

            currentTest = test;

            // If parsing fails, currentTest still changes, but no sets are shown and the locator
            // keeps its previous entries.
            if (test != null && audiogramParser.TryParse(test.Data, out currentAudTest))
            {
                // The sets are always rebuilt as selected. They are added only when the test is
                // not already shown, so a test that was shown as a checked comparison keeps its
                // existing sets, which are then selected and used to fill the locator.
                IEnumerable<BaseReadingSetViewModel> testsVMs = CreateBaseReadingSets(test, currentAudTest, true, false);

                if (!visibleTestToViewModel.ContainsKey(test))
                {
                    visibleTestToViewModel.Add(test, testsVMs);
                    testsVMs.ForEach(e => viewModelToStagingTest.Add(e, test));
                    VisibleReadingSets.AddRange(testsVMs);
                }
                else
                {
                    testsVMs = visibleTestToViewModel[test];
                    testsVMs.ForEach(e =>
                    {
                        e.IsSelected = true;
                        // Existing comparison sets keep their checked flag but take the per-ear
                        // main brush while their test is current.
                        e.Brush = testColorProvider.GetMainBrush(e.Ear);
                    });
                }

                // Uses the icon set held by this view model, so Incorrect masking readings are
                // stripped unless the UK set is active.
                RemoveNotSupportedToneReadings(iconsSet);
                // Each locator entry gets the first selected air-conduction set for that ear. It
                // gets null when that set is not maskable or no such set exists.
                MaskableToneReadingSetViewModel leftToneReadingSet = GetMaskableReadingSet(testsVMs, Ear.Left);
                MaskableToneReadingSetViewModel rightToneReadingSet = GetMaskableReadingSet(testsVMs, Ear.Right);
                MaskableToneReadingSetViewModel binauralARToneReadingSet = GetMaskableReadingSet(testsVMs, Ear.Binaural);
                if (readingSetViewModelLocator != null)
                {
                    readingSetViewModelLocator.MainLeftToneReadingSet = leftToneReadingSet;
                    readingSetViewModelLocator.MainRightToneReadingSet = rightToneReadingSet;
                    readingSetViewModelLocator.MainBinauralToneReadingSet = binauralARToneReadingSet;
                }
            }
        }

        #endregion // Public Methods

        #region Commands

        #region AddReadingRequest

        private void AddReadingRequestMethod()
        {
            // The reading type comes from the holder's conduction type and no-response flag at the
            // moment of the click.
            ToneSpeechReadingType toneSpeechReadingType = ToneReadingTypeResolver.Resolve(new ReadingType(readingTypeHolder.ConductionType, readingTypeHolder.NoResponse));
            // Aided type is compared except for bone conduction, matching RemovedReadingFilter.
            BaseReadingSetViewModel targetSet = VisibleReadingSets.FirstOrDefault(t =>
                t.IsSelected && t.Ear == readingTypeHolder.SelectedEar && t.ConductionType == readingTypeHolder.ConductionType
                && (t.AidedType == readingTypeHolder.AidedType ||
                    readingTypeHolder.ConductionType == ConductionType.Bone));
            // When no selected set matches, a new empty set is made selected but unchecked. It is
            // not registered to any staging test, so MarkAsEdited only publishes for it.
            if (targetSet == null)
            {
                targetSet = readingSetVmFactory.CreateReadingSetViewModel(
                    new ToneReadingSetBuilder(readingTypeHolder.SelectedEar, readingTypeHolder.ConductionType,
                        readingTypeHolder.AidedType).Build());
                targetSet.IsSelected = true;
                targetSet.IsChecked = false;
                targetSet.AidedType = readingTypeHolder.AidedType;
                targetSet.Brush = testColorProvider.GetMainBrush(targetSet.Ear);
                VisibleReadingSets.Add(targetSet);
                // Only the entry for the new set's own ear can be non-null, and only if it is an
                // air-conduction maskable set. Creating a left air set, for example, clears the
                // right and binaural locator entries.
                readingSetViewModelLocator.MainLeftToneReadingSet = GetMaskableReadingSet(targetSet, Ear.Left);
                readingSetViewModelLocator.MainRightToneReadingSet = GetMaskableReadingSet(targetSet, Ear.Right);
                readingSetViewModelLocator.MainBinauralToneReadingSet = GetMaskableReadingSet(targetSet, Ear.Binaural);
            }

            // While a tone plays, the reading goes at the played position; otherwise it goes at
            // the cursor position. The decibel value follows the same choice below.
            double targetFreq = IsPlayingSound ? PlayedFrequency : EditedFrequency;

            if (targetSet.ToneReadings.Any(r => r.Frequency == targetFreq))
            {
                // The UK masking rule applies only when masking is on and the saved icon set is
                // UK. Otherwise the first reading at this frequency is overwritten in place.
                if (readingTypeHolder.Masked && settings.IconsSet == IconSets.UK)
                {
                    ProceedMaskingRuleUK(toneSpeechReadingType, targetSet, targetFreq);
                }
                else
                {
                    ToneReadingViewModel tr = targetSet.ToneReadings.First(r => r.Frequency == targetFreq);
                    tr.Decibels = IsPlayingSound ? PlayedIntensity : EditedDecibelsLevel;
                    tr.SpeechReadingType = toneSpeechReadingType;
                    if (tr is MaskableToneReadingViewModel mr)
                    {
                        mr.Masked = readingTypeHolder.Masked;
                    }
                }
            }
            else
            {
                // The frequency is cast to uint, which drops any fraction; for example, 1000.7 Hz
                // becomes 1000.
                ToneReadingViewModel newToneReadingVM = targetSet.CreateReading((uint)targetFreq,
                    IsPlayingSound ? PlayedIntensity : (double?)EditedDecibelsLevel, readingTypeHolder.AidedType);
                targetSet.ToneReadings.Add(newToneReadingVM);
            }

            MarkAsEdited(targetSet);
        }

        #endregion // AddReadingRequest

        #region RemoveReadingRequest

        /// <summary>
        /// Removes the reading only from a selected set that holds it. The command's can-execute
        /// blocks this for read-only or missing tests.
        /// </summary>
        private void RemoveReadingRequestMethod(ToneReadingViewModel toneReading)
        {
            BaseReadingSetViewModel targetReadingSetVM = VisibleReadingSets.FirstOrDefault(t => t.ToneReadings.Contains(toneReading) && t.IsSelected);
            if (targetReadingSetVM == null) return;
            targetReadingSetVM?.ToneReadings.Remove(toneReading);
            MarkAsEdited(targetReadingSetVM);
        }

        #endregion // RemoveReadingRequest

        #endregion // Commands

        #region Private Methods

        #region Event handlers

        private void AudiobandsChanged(Audiobands obj)
        {
            Audiobands = obj;
        }

        /// <summary>
        /// The old channel is unhooked before the new one is hooked, so only one channel drives
        /// this view model. The refresh at the end shows the new controller's state without waiting
        /// for a field change.
        /// </summary>
        private void ControllerChanged(DeviceController obj)
        {
            if (activeChannel != null)
            {
                activeChannel.LocalFieldChanged -= OnActiveControllerPropChanged;
            }

            activeChannel = obj.Channels[0] as DeviceChannelController;

            if (activeChannel != null)
            {
                activeChannel.LocalFieldChanged += OnActiveControllerPropChanged;
            }

            OnActiveControllerPropChanged();
        }

        /// <summary>
        /// Builds one view model per combination in presentedTestsTypes. Speech sets are skipped. A
        /// missing combination is filled with an empty built set, so every combination can be
        /// edited. Selected sets get the per-ear main brush, and checked-only sets get the test's
        /// non-main color. A set that is neither keeps its factory brush.
        /// </summary>
        private IEnumerable<BaseReadingSetViewModel> CreateBaseReadingSets(StagingTest stagingTest,
            AudiometryTest newTests,
            bool isSelected, bool isChecked)
        {
            List<BaseReadingSetViewModel> testViewModels = new List<BaseReadingSetViewModel>();
            foreach (Tuple<Ear, ConductionType, AidedType> testsType in presentedTestsTypes)
            {
                ReadingSet readings =
                    newTests.ReadingSets.FirstOrDefault(e => !e.IsSpeechSet() &&
                                                             e.ConductionType == testsType.Item2 &&
                                                             e.AidedType == testsType.Item3 && e.Ear == testsType.Item1);
                if (readings == null)
                {
                    readings = new ToneReadingSetBuilder(testsType.Item1, testsType.Item2, testsType.Item3).Build();
                }

                BaseReadingSetViewModel testVM =
                    readingSetVmFactory.CreateReadingSetViewModel(readings, ReadingChangedCallback);
                testVM.IsReadOnly = stagingTest.IsReadOnly;
                testVM.IsSelected = isSelected;
                testVM.AidedType = testsType.Item3;
                if (isSelected)
                {
                    testVM.Brush = testColorProvider.GetMainBrush(testVM.Ear);
                }
                else if (isChecked)
                {
                    testVM.Brush = testColorProvider.GetNonMainColor(stagingTest);
                }

                testVM.IsChecked = isChecked;
                testViewModels.Add(testVM);
            }

            return testViewModels;
        }

        private void FrequencyStepMonitor_CurrentLevelChanged(object sender, EventArgs e)
        {
            TestedDecibelsLevel = frequencyStepMonitor.CurrentLevel;
        }

        private void FrequencyStepMonitor_CurrentSpeakerSideChanged(object sender, EventArgs e)
        {
            CurrentAutoTestingEar = frequencyStepMonitor.CurrentSpeakerSide;
        }

        private void FrequencyStepMonitor_FrequencyChanged(object sender, EventArgs e)
        {
            TestedFrequency = frequencyStepMonitor.CurrentFrequency;
        }

        private void FrequencyStepMonitor_IsAcceptableNoiseLimitExceededChanged(object sender, EventArgs e)
        {
            // The noise warning shows only when the auto-test pause-on-noise setting is also
            // enabled.
            NoiseLimitExceeded = frequencyStepMonitor.IsAcceptableNoiseLimitExceeded &&
                                 autoTestSettingService.AcceptableNoisePauseEnabled;
        }

        private MaskableToneReadingSetViewModel GetMaskableReadingSet(IEnumerable<BaseReadingSetViewModel> targetSets,
            Ear ear,
            ConductionType conductionType = ConductionType.Air)
        {
            // Takes only the first selected set with the given ear and conduction type, by default
            // Air. If that set is not maskable, the result is null and no further sets are
            // searched.
            return targetSets.FirstOrDefault(e => e.Ear == ear && e.ConductionType == conductionType && e.IsSelected) is MaskableToneReadingSetViewModel selectedSet ? selectedSet : null;
        }

        private MaskableToneReadingSetViewModel GetMaskableReadingSet(BaseReadingSetViewModel targetSet,
            Ear ear,
            ConductionType conductionType = ConductionType.Air)
        {
            // The single-set overload returns the set only when both its ear and its conduction
            // type match, with no IsSelected check.
            return targetSet.Ear == ear && targetSet.ConductionType == conductionType ? targetSet as MaskableToneReadingSetViewModel : null;
        }

        private void IconsSetChanged(IconSets obj)
        {
            IconsSet = obj;
        }

        private void InitializeCommands()
        {
            // Adding and removing readings need a current test that is not read-only. These
            // conditions are evaluated when the command is queried.
            AddReadingRequest = new DelegateCommand(AddReadingRequestMethod,
                () => currentTest != null && !currentTest.IsReadOnly);
            RemoveReadingRequest = new DelegateCommand<ToneReadingViewModel>(toneReading =>
                    RemoveReadingRequestMethod(toneReading),
                tr => currentTest != null && !currentTest.IsReadOnly);
            // Null and BinauralSpeaker are ignored. Any accepted ear records the previous one
            // first, so settings can restore it.
            RequestEarSelection = new DelegateCommand<Ear?>(ear =>
            {
                if (ear.HasValue && ear.Value != Ear.BinauralSpeaker)
                {
                    lastSelectedEar = SelectedEar;
                    SelectedEar = ear.Value;
                }
            });
            ToneSwitchChanged = new DelegateCommand<bool?>(switchState =>
            {
                if (switchState.HasValue)
                {
                    // Only switching the tone on is checked against the prohibition service;
                    // switching it off always reaches the player.
                    if (switchState.Value && !testProhibitionService.IsTestAllowed(true))
                        return;
                    manualTonePlayer.SetToneSwitch(switchState.Value);
                }
            });
            DownloadCommand = new DelegateCommand(() =>
            {
                popupController.Pop<DownloadAudiogramDataViewModel>();
            });
            // After stopping, the player returns to interrupter first-set intensity. The command
            // is disabled while an auto test runs.
            StopManualPlayToneRequest = new DelegateCommand(() =>
            {
                manualTonePlayer.StopPlayingTone();
                manualTonePlayer.SetIsInterrupterFirstSetIntensivity();
            }, () => !isAutoTesting);
        }

        private bool IsManualOrAutoTestRunning()
        {
            return isManualPlayerAvailable || isAutoTesting;
        }

        /// <summary>
        /// AutoTest, Download and Bekesy move to their _Edited counterparts. Every other type,
        /// including the already edited ones, keeps its value but is still written. The copy
        /// service is updated before the test's own property. The event always carries the current
        /// test, even when the edited set belongs to another test or to none.
        /// </summary>
        private void MarkAsEdited(BaseReadingSetViewModel targetReadingSetVM)
        {
            if (viewModelToStagingTest.ContainsKey(targetReadingSetVM))
            {
                TestSourceType newType = viewModelToStagingTest[targetReadingSetVM].TestSourceType;
                switch (newType)
                {
                    case TestSourceType.AutoTest:
                        newType = TestSourceType.AutoTest_Edited;
                        break;
                    case TestSourceType.AutoTest_Edited:
                        break;
                    case TestSourceType.Download:
                        newType = TestSourceType.Download_Edited;
                        break;
                    case TestSourceType.Download_Edited:
                        break;
                    case TestSourceType.Bekesy:
                        newType = TestSourceType.Bekesy_Edited;
                        break;
                }

                audiometryTestCopyService.ModifyTestSourceType(viewModelToStagingTest[targetReadingSetVM], newType);
                viewModelToStagingTest[targetReadingSetVM].TestSourceType = newType;
            }

            eventAggregator?.GetEvent<ReadingsCollecionChanged>().Publish(currentTest);
        }

        private void OnActiveControllerPropChanged()
        {
            // During interrupter first-set processing, the cursor shows not playing, and the
            // handler returns until the channel's level and frequency both equal the edited
            // values. For example, with 1000 Hz and 40 dB edited, a channel at 1000 Hz and 35 dB
            // returns early.
            if (manualTonePlayer.IsInterrupterFirstSetProcessing())
            {
                audiogramCursorPositionService.IsPlayingSound = false;
                if (EditedDecibelsLevel != activeChannel.GetLocalOutputLevel() || EditedFrequency != activeChannel.GetLocalFrequency())
                {
                    return;
                }

                manualTonePlayer.FinishInterrupterFirstSetProcessing(true);
            }

            // "Switch == !inverse" is true exactly when the switch differs from inverse mode, the
            // same test written with != for the cursor service below. So the switch on in normal
            // mode, or off in inverse mode, counts as playing, but only off the Binaural view and
            // while editing or auto-testing.
            IsPlayingSound = activeChannel.GetLocalToneSwitch() == !activeChannel.GetLocalIsInverseMode() &&
                             SelectedEar != Ear.Binaural && (IsManualOrAutoTestRunning());

            // Any other speaker side leaves PlaybackEar at its previous value.
            switch (activeChannel.GetLocalSpeakerSide())
            {
                case SpeakerSide.Left:
                    PlaybackEar = Ear.Left;
                    break;
                case SpeakerSide.Right:
                    PlaybackEar = Ear.Right;
                    break;
                case SpeakerSide.Both:
                    PlaybackEar = Ear.Binaural;
                    break;
            }

            // PlayedFrequency and PlayedIntensity are not set here. They are set in
            // OnPlayedPositionChanged from the service's values.
            audiogramCursorPositionService.PlayedFrequency = activeChannel.GetLocalFrequency();
            audiogramCursorPositionService.PlayedIntensity = activeChannel.GetLocalOutputLevel();
            audiogramCursorPositionService.IsPlayingSound = activeChannel.GetLocalToneSwitch() != activeChannel.GetLocalIsInverseMode() &&
                                                            SelectedEar != Ear.Binaural && (IsManualOrAutoTestRunning());
        }

        private void OnAutoTestRunningChanged(bool running)
        {
            IsAutoTesting = running;
            if (running)
            {
                // Builds a two-point line at the auto test's minimal threshold from 125 Hz to 8000
                // Hz, labelled at the high end. Stopping clears every generic curve, not only this
                // one.
                IEnumerable<GenericPointViewModel> tempList = new List<GenericPointViewModel>()
                {
                    new GenericPointViewModel()
                    {
                        X = 125,
                        Y = autoTestSettingService.MinimalThreshold
                    },
                    new GenericPointViewModel()
                    {
                        X = 8000,
                        Y = autoTestSettingService.MinimalThreshold,
                        Text = Resources.Min
                    }
                };
                GenericCurves.Add(new GenericCurveViewModel(tempList));
            }
            else
            {
                GenericCurves.Clear();
            }
        }

        private void OnCursorPositionChanged(double newVal)
        {
            // The argument is ignored and both values are reread, because frequency and intensity
            // events share this handler.
            EditedFrequency = audiogramCursorPositionService.Frequency;
            EditedDecibelsLevel = audiogramCursorPositionService.Intensity;
        }

        private void OnPlayedPositionChanged()
        {
            PlayedFrequency = audiogramCursorPositionService.PlayedFrequency;
            PlayedIntensity = audiogramCursorPositionService.PlayedIntensity;
        }

        private void OnShowLoundMessageChanged(bool show)
        {
            ShowLoudSoundPresentedMessage = show;
        }

        private void PatientResponseService_IsPatientButtonPressedChanged(object sender, PatientButtonChangedArgs e)
        {
            IsPatientResponse = e.IsPressed;
        }

        private void ProceedMaskingRuleUK(ToneSpeechReadingType toneSpeechReadingType,
            BaseReadingSetViewModel targetSet, double targetFreq)
        {
            // Counts the readings at this frequency. One reading becomes a pair, two update the
            // pair, and three or more leave the set unchanged.
            int matchingTonesCount = targetSet.ToneReadings.Count(r => r.Frequency == targetFreq);
            switch (matchingTonesCount)
            {
                case 1:
                    // The existing reading is kept as the unmasked Incorrect entry, and a new
                    // unmasked reading at the new level is added beside it. For example, 40 dB at
                    // 1000 Hz followed by an add at 55 dB leaves the 40 dB reading as Incorrect
                    // plus a new 55 dB reading.
                    ToneReadingViewModel toneReadingVM1 = targetSet.ToneReadings.First(r => r.Frequency == targetFreq);
                    toneReadingVM1.SpeechReadingType = toneSpeechReadingType;
                    if (toneReadingVM1 is MaskableToneReadingViewModel mr)
                    {
                        mr.Masked = false;
                        mr.BsaMaskingRuleType = BsaMaskingRuleType.Incorrect;
                    }

                    ToneReadingViewModel newToneReadingVM1 = targetSet.CreateReading((uint)targetFreq,
                        IsPlayingSound ? PlayedIntensity : (double?)EditedDecibelsLevel);

                    if (newToneReadingVM1 is MaskableToneReadingViewModel mr2)
                    {
                        mr2.Masked = false;
                    }

                    targetSet.ToneReadings.Add(newToneReadingVM1);
                    break;
                case 2:
                    // With a pair present, only the Regular reading takes the new level and type.
                    // A later add at 60 dB therefore updates the 55 dB reading, and the Incorrect
                    // one stays.
                    ToneReadingViewModel toneReadingVM =
                        targetSet.ToneReadings.First(r =>
                            r.Frequency == targetFreq && r.BsaMaskingRuleType == BsaMaskingRuleType.Regular);
                    toneReadingVM.Decibels = IsPlayingSound ? PlayedIntensity : EditedDecibelsLevel;
                    toneReadingVM.SpeechReadingType = toneSpeechReadingType;

                    break;
            }
        }

        private void ReadingChangedCallback(BaseReadingSetViewModel caller)
        {
            MarkAsEdited(caller);
        }

        private void RemoveNotSupportedToneReadings(IconSets iconSets)
        {
            // For any icon set other than UK, Incorrect masking readings are dropped from every
            // visible set whose type is exactly MaskableToneReadingSetViewModel. Subclasses do not
            // match this exact type comparison.
            if (iconSets != IconSets.UK)
            {
                foreach (BaseReadingSetViewModel uk1991Reading in VisibleReadingSets.Where(x => x.GetType() == typeof(MaskableToneReadingSetViewModel)))
                {
                    uk1991Reading.ToneReadings.RemoveRange(uk1991Reading.ToneReadings.Where(d => d.BsaMaskingRuleType == BsaMaskingRuleType.Incorrect));
                }
            }
        }

        private void SettingsCanceled()
        {
            // Binaural stays; any other ear goes back to the ear held before the last
            // RequestEarSelection.
            SelectedEar = SelectedEar == Ear.Binaural ? Ear.Binaural : lastSelectedEar;
        }

        private void SettingsSaved()
        {
            // A shared graph always shows Right, matching the constructor's presenter-mode choice
            // but without checking the presenter mode.
            if (settings.AudiogramLayout == AudiogramLayout.BothEarsOnSameGraph)
            {
                SelectedEar = Ear.Right;
                IsBothEarsOnTheSameGraph = true;
            }
            else
            {
                SelectedEar = SelectedEar == Ear.Binaural ? Ear.Binaural : lastSelectedEar;
                IsBothEarsOnTheSameGraph = false;
            }

            Audiobands = settings.Audiobands;
            // Uses the saved icon set, not the iconsSet field, so a settings change can strip
            // Incorrect readings before IconsSetChanged arrives.
            RemoveNotSupportedToneReadings(settings.IconsSet);
            SimpleDisplay = settings.SimpleDisplay;
        }

        private void UpdateStagingTest(StagingTest test)
        {
            // Invoke runs synchronously on the UI thread, because the event may be raised
            // elsewhere and the collections are bound to the view.
            System.Windows.Application.Current.Dispatcher.Invoke(delegate
            {
                if (currentTest == test && audiogramParser.TryParse(test.Data, out currentAudTest))
                {
                    // The rebuilt sets fully replace the old ones in both maps and in the view, so
                    // changes held only by the old view models are discarded. If the test is not
                    // in the map, the new sets are not shown, but the locator still receives them.
                    IEnumerable<BaseReadingSetViewModel> testsVMs = CreateBaseReadingSets(test, currentAudTest, true, false);

                    if (visibleTestToViewModel.ContainsKey(test))
                    {
                        IEnumerable<BaseReadingSetViewModel> viewModels = visibleTestToViewModel[test];
                        VisibleReadingSets.RemoveRange(visibleTestToViewModel[test]);
                        viewModels.ForEach(e => viewModelToStagingTest.Remove(e));
                        visibleTestToViewModel[test] = testsVMs;
                        testsVMs.ForEach(e => viewModelToStagingTest.Add(e, test));
                        VisibleReadingSets.AddRange(testsVMs);
                    }

                    MaskableToneReadingSetViewModel leftToneReadingSet = GetMaskableReadingSet(testsVMs, Ear.Left);
                    MaskableToneReadingSetViewModel rightToneReadingSet = GetMaskableReadingSet(testsVMs, Ear.Right);
                    MaskableToneReadingSetViewModel binauralARToneReadingSet =
                        GetMaskableReadingSet(testsVMs, Ear.Binaural);
                    if (readingSetViewModelLocator != null)
                    {
                        readingSetViewModelLocator.MainLeftToneReadingSet = leftToneReadingSet;
                        readingSetViewModelLocator.MainRightToneReadingSet = rightToneReadingSet;
                        readingSetViewModelLocator.MainBinauralToneReadingSet = binauralARToneReadingSet;
                    }
                }
            });
        }

        private void WireUpDevice()
        {
            // Only the manual controller is used. It becomes the active channel source immediately
            // only if it already has control.
            DeviceController controller = deviceControllerProvider.GetDeviceController(DeviceControllersIds.ManualController);
            if (controller.HasControl)
            {
                ControllerChanged(controller);
            }

            // Only disconnection is handled here. Connection is reported once below through
            // DeviceConnected, which reads the controller's current IsConnected flag.
            controller.IsConnectedChanged += () =>
            {
                if (!controller.IsConnected)
                {
                    DeviceDisconnected();
                }
            };

            DeviceConnected(controller);
        }

        #endregion // Event handlers
        #endregion // Methods
    }
}
