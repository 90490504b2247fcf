/*
 * Backs the automatic audiometry test settings page. It reads every setting from the auto-test
 * setting service into bindable properties. When SettingsSaveEvent is published it writes them
 * back and calls Save, and ReloadSettingsRequired repeats the load, which also replaces the
 * frequency selection view model. Enum settings (ear, test type, step level, WH test method) are
 * carried as bool arrays for option binding and converted back by index on save. The pass count
 * changes only through the CountPlus and CountMinus commands, whose enabled states are recomputed
 * when the count or the frequency selection changes, and the license provider decides whether
 * Bekesy is offered.
 */
namespace ObdeVex.Modules.Audiometer.ViewModels
{
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Bralera.Hardware.Common;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Domain;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Tools;
using ObdeVex.Modules.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

#endregion

public class AudiometryAutoTestSettingsViewModel : BindableBase
{
    #region Private fields

    /// <summary>
    /// Source and target of every setting. LoadSettings reads it without a null check, so the
    /// constructor needs a non-null service.
    /// </summary>
    private readonly IAutoTestSettingService autoTestSettingService;

    private bool acceptableNoisePauseEnabled;

    /// <summary>
    /// Both count flags start true, so the count buttons stay enabled until EvaluateButtonStates
    /// computes their real state.
    /// </summary>
    private bool canDecreaseCount = true;

    private bool canIncreaseCount = true;

    private IEventAggregator eventAggregator;

    private RepeatIfFailCounter frequencyRepeatNumber;

    private bool isBekesyAvailable;

    /// <summary>
    /// True when the pass count exceeds SetFrequenciesCount of the frequency view model; only
    /// EvaluateButtonStates sets it.
    /// </summary>
    private bool isPassCountGreaterThanIsSetCount;

    private ILicenseProvider licenseProvider;

    private ObservableCollection<short> minimalThresholds;
    /// <summary>
    /// Number of passes for the simple result. The count commands keep it between 0 and the number
    /// of set frequencies, but a loaded value is taken as it is.
    /// </summary>
    private int passCount;

    private ObservableCollection<int> peaksAndValleys;

    private bool retesting1kHz;

    private ObservableCollection<int> reversals;

    /// <summary>
    ///     Holds the array of selected ears options from the UI
    /// </summary>
    private bool[] selectedEarsOptions;

    /// <summary>
    ///     Holds the value of the selected Minimal Threshold (From -10 to 25)
    /// </summary>
    private short selectedMinimalThreshold;

    /// <summary>
    ///     Holds the value of the selected PeaksAndValleys from the UI
    /// </summary>
    private int selectedPeaksAndValleys;

    /// <summary>
    ///     Holds the value of the selected Reversals from the UI
    /// </summary>
    private int selectedReversals;
    private short selectedTestStartingLevel;

    /// <summary>
    /// Collection copy of selectedTestTypeOptions, rebuilt only when the SelectedTestTypeOptions
    /// getter is read.
    /// </summary>
    private ObservableCollection<bool> selectedTestType;

    /// <summary>
    ///     Holds the array of selected test types from the UI
    /// </summary>
    private bool[] selectedTestTypeOptions;

    private bool showTestedFrequency;

    /// <summary>
    ///     For UI binding
    /// </summary>
    private bool[] stepLevelOptions;

    /// <summary>
    ///     For UI binding
    /// </summary>
    private bool stopTestOnResponse;

    /// <summary>
    /// Replaced on each LoadSettings. EvaluateButtonStates reads it, so it must exist before
    /// PassCount is assigned.
    /// </summary>
    private TestFreqsCollectionSettingViewModel testFreqsCollectionSettingViewModel;
    private ObservableCollection<short> testStartingLevels;

    private string title;

    /// <summary>
    ///     Holds the array of selected WH test types from the UI
    /// </summary>
    private bool[] whTestMethodOptions;
    #endregion

    #region Public methods and constructors

    /// <summary>
    /// Without an event aggregator no save, close or reload event reaches this instance, so the
    /// settings are loaded once here and never saved by it.
    /// </summary>
    public AudiometryAutoTestSettingsViewModel(IAutoTestSettingService autoTestSettingService,
                                               IEventAggregator eventAggregator, ILicenseProvider licenseProvider)
    {
        this.Title = Resources.AutoTest;

        // Event Subscriptions
        if (eventAggregator != null)
        {
            this.eventAggregator = eventAggregator;
            this.eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
            this.eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(this.Dispose);
            this.eventAggregator.GetEvent<ReloadSettingsRequired>().Subscribe(this.LoadSettings);
        }

        this.autoTestSettingService = autoTestSettingService;

        // Selectable option lists: starting levels -10 to 70 in steps of 5 (17 values), minimal
        // thresholds -10 to 25 in steps of 5, peaks and valleys 5 to 60 in steps of 5, and
        // reversals 5 to 15 in steps of 1. Values loaded from the service are not checked against
        // these lists.
        this.TestStartingLevels = new ObservableCollection<short>()
        {
            -10, -5, 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70
        };
        this.MinimalThresholds = new ObservableCollection<short>()
        {
            -10, -5, 0, 5, 10, 15, 20, 25
        };
        this.PeaksAndValleys = new ObservableCollection<int>()
        {
            5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60
        };
        this.Reversals = new ObservableCollection<int>()
        {
            5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15
        };

        // License Subscription
        if (licenseProvider != null)
        {
            // Without a license provider this block is skipped and IsBekesyAvailable keeps its
            // default false.
            this.licenseProvider = licenseProvider;
            this.licenseProvider.LicenseChanged += this.CheckFeatures;
            //Check if a license has already been unlocked and invoke manually since the event will not be raised
            if (this.licenseProvider.LicenseInfo != null)
            {
                this.CheckFeatures();
            }
        }

        // ObservesCanExecute re-queries the command's enabled state whenever CanIncreaseCount
        // raises PropertyChanged, and the inner check also blocks a direct Execute while it is
        // false. Example: with 3 set frequencies and PassCount 2, one press makes it 3, and
        // EvaluateButtonStates then clears CanIncreaseCount.
        this.CountPlus = new DelegateCommand(() =>
                                                 {
                                                     if (this.CanIncreaseCount)
                                                     {
                                                         this.PassCount++;
                                                     }
                                                 }).ObservesCanExecute(() => this.CanIncreaseCount);

        // Mirrors CountPlus. At PassCount 1 one press gives 0, then CanDecreaseCount becomes
        // false, so this command cannot take the count below zero.
        this.CountMinus = new DelegateCommand(() =>
                                                  {
                                                      if (this.CanDecreaseCount)
                                                      {
                                                          this.PassCount--;
                                                      }
                                                  }).ObservesCanExecute(() => this.CanDecreaseCount);

        // Runs last so the service and the event subscriptions are already in place; it also
        // performs the first button-state evaluation.
        this.LoadSettings();
    }

    public bool AcceptableNoisePauseEnabled
    {
        get => this.acceptableNoisePauseEnabled;
        set => this.SetProperty(ref this.acceptableNoisePauseEnabled, value);
    }

    public bool CanDecreaseCount
    {
        get => this.canDecreaseCount;
        set => this.SetProperty(ref this.canDecreaseCount, value);
    }

    public bool CanIncreaseCount
    {
        get => this.canIncreaseCount;
        set => this.SetProperty(ref this.canIncreaseCount, value);
    }

    public ICommand CountMinus { get; set; }

    public ICommand CountPlus { get; set; }

    public RepeatIfFailCounter FrequencyRepeatNumber
    {
        get => this.frequencyRepeatNumber;
        set => this.SetProperty(ref this.frequencyRepeatNumber, value);
    }

    public bool IsBekesyAvailable
    {
        get => this.isBekesyAvailable;
        set => this.SetProperty(ref this.isBekesyAvailable, value);
    }

    public bool IsPassCountGreaterThanIsSetCount
    {
        get => this.isPassCountGreaterThanIsSetCount;

        private set
        {
            this.SetProperty(ref this.isPassCountGreaterThanIsSetCount, value);
        }
    }

    public ObservableCollection<short> MinimalThresholds
    {
        get => this.minimalThresholds;
        set => this.SetProperty(ref this.minimalThresholds, value);
    }

    public int PassCount
    {
        get => this.passCount;

        private set
        {
            // SetProperty returns false when the value is unchanged, so the button states are
            // re-evaluated only on a real change.
            if (this.SetProperty(ref this.passCount, value))
            {
                this.EvaluateButtonStates();
            }
        }
    }

    public ObservableCollection<int> PeaksAndValleys
    {
        get => this.peaksAndValleys;
        set => this.SetProperty(ref this.peaksAndValleys, value);
    }

    public bool Retesting1kHz
    {
        get => this.retesting1kHz;
        set => this.SetProperty(ref this.retesting1kHz, value);
    }

    public ObservableCollection<int> Reversals
    {
        get => this.reversals;
        set => this.SetProperty(ref this.reversals, value);
    }

    public bool[] SelectedEarsOptions
    {
        get => this.selectedEarsOptions;
        set => this.SetProperty(ref this.selectedEarsOptions, value);
    }

    public short SelectedMinimalThreshold
    {
        get => this.selectedMinimalThreshold;
        set => this.SetProperty(ref this.selectedMinimalThreshold, value);
    }

    public int SelectedPeaksAndValleys
    {
        get => this.selectedPeaksAndValleys;
        set => this.SetProperty(ref this.selectedPeaksAndValleys, value);
    }

    public int SelectedReversals
    {
        get => this.selectedReversals;
        set => this.SetProperty(ref this.selectedReversals, value);
    }

    public short SelectedTestStartingLevel
    {
        get => this.selectedTestStartingLevel;
        set => this.SetProperty(ref this.selectedTestStartingLevel, value);
    }

    public ObservableCollection<bool> SelectedTestType
    {
        get => this.selectedTestType;
        set => this.SetProperty(ref this.selectedTestType, value);
    }

    public bool[] SelectedTestTypeOptions
    {
        get
        {
            // Reading this getter has a side effect: every read builds a new SelectedTestType
            // collection from the array, so SelectedTestType raises a change on each read. The
            // array must already be loaded, because the collection constructor rejects null.
            this.SelectedTestType = new ObservableCollection<bool>(this.selectedTestTypeOptions);
            return this.selectedTestTypeOptions;
        }

        set => this.SetProperty(ref this.selectedTestTypeOptions, value);
    }

    public bool ShowTestedFrequency
    {
        get => this.showTestedFrequency;
        set => this.SetProperty(ref this.showTestedFrequency, value);
    }

    public bool[] StepLevelOptions
    {
        get => this.stepLevelOptions;
        set => this.SetProperty(ref this.stepLevelOptions, value);
    }

    public bool StopTestOnResponse
    {
        get => this.stopTestOnResponse;
        set => this.SetProperty(ref this.stopTestOnResponse, value);
    }

    public TestFreqsCollectionSettingViewModel TestFreqsCollectionSettingViewModel
    {
        get => this.testFreqsCollectionSettingViewModel;
        set => this.SetProperty(ref this.testFreqsCollectionSettingViewModel, value);
    }

    public ObservableCollection<short> TestStartingLevels
    {
        get => this.testStartingLevels;
        set => this.SetProperty(ref this.testStartingLevels, value);
    }

    public string Title
    {
        get => this.title;
        set => this.SetProperty(ref this.title, value);
    }

    public bool[] WhTestMethodOptions
    {
        get => this.whTestMethodOptions;
        set => this.SetProperty(ref this.whTestMethodOptions, value);
    }

    /// <summary>
    /// Handler for SettingsClosingEvent; it performs no work.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// Leaves every field at its default: no service, no subscriptions, no option lists and no
    /// commands.
    /// </summary>
    internal AudiometryAutoTestSettingsViewModel()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Runs on every LicenseChanged and once at construction. A null LicenseInfo leaves
    /// IsBekesyAvailable at its last value, and the Feature output of IsFeatureActive is discarded
    /// because only the active flag is used.
    /// </summary>
    private void CheckFeatures()
    {
        if (this.licenseProvider.LicenseInfo != null)
        {
            this.IsBekesyAvailable = this.licenseProvider.LicenseInfo.IsFeatureActive(FeatureNames.Bekesy, out Feature _);
        }
    }

    /// <summary>
    /// Recomputes the three derived flags from PassCount and the current frequency selection.
    /// Example: with 4 frequencies set and PassCount 4, CanIncreaseCount is false and
    /// CanDecreaseCount is true. If one frequency is then unset, CanIncreaseCount stays false and
    /// PassCount remains 4, because nothing here lowers it.
    /// </summary>
    private void EvaluateButtonStates()
    {
        this.IsPassCountGreaterThanIsSetCount = this.PassCount > this.TestFreqsCollectionSettingViewModel
                                                                       .SetFrequenciesCount;

        var numberOfFreqsSet = this.TestFreqsCollectionSettingViewModel.TestFreqSettingViewModelCollecion
                                                                .Count(e => e.IsSet);

        this.CanIncreaseCount = this.passCount < numberOfFreqsSet;

        this.CanDecreaseCount = this.passCount > 0;
    }

    /// <summary>
    /// Reacts to any PropertyChanged from the frequency view model, whatever property changed, so
    /// toggling a frequency updates the count buttons.
    /// </summary>
    private void FreqCollectionChanged(object sender, PropertyChangedEventArgs e)
    {
        this.EvaluateButtonStates();
    }

    private void LoadSettings()
    {
        // A fresh frequency view model is built on each load, so the service's frequencies replace
        // any unsaved frequency edits; the handler is attached to the new instance.
        this.TestFreqsCollectionSettingViewModel = new TestFreqsCollectionSettingViewModel();
        this.TestFreqsCollectionSettingViewModel.SetAccordingToSetting(this.autoTestSettingService.Frequencies);
        this.TestFreqsCollectionSettingViewModel.PropertyChanged += this.FreqCollectionChanged;

        this.FrequencyRepeatNumber = this.autoTestSettingService.FrequencyRepeatNumber;
        // Assigned after the frequency view model exists, because a changed PassCount calls
        // EvaluateButtonStates, which reads it.
        this.PassCount = this.autoTestSettingService.SimpleResultsPassCount;
        this.Retesting1kHz = this.autoTestSettingService.Retesting1kHz;
        // SetBooleanArray turns the enum's integer value into a bool array of the given length for
        // the option buttons. SaveSettings reverses this with GetTrueElementIndex, so each array
        // position stands for the enum member with that integer value.
        this.SelectedEarsOptions =
            SettingsAsBoolArrayHelpers.SetBooleanArray((int)this.autoTestSettingService.SelectedEar, 3);
        this.SelectedMinimalThreshold = this.autoTestSettingService.MinimalThreshold;
        this.SelectedPeaksAndValleys = this.autoTestSettingService.PeaksAndValleys;
        this.SelectedReversals = this.autoTestSettingService.Reversals;
        this.SelectedTestStartingLevel = this.autoTestSettingService.TestStartingLevel;
        this.SelectedTestTypeOptions =
            SettingsAsBoolArrayHelpers.SetBooleanArray((int)this.autoTestSettingService.SelectedTestType, 2);
        this.ShowTestedFrequency = this.autoTestSettingService.ShowTestedFrequency;
        this.StepLevelOptions =
            SettingsAsBoolArrayHelpers.SetBooleanArray((int)this.autoTestSettingService.StepLevel, 2);
        // StopTestOnResponse holds the service's StopTestOnNoResponse value, and save writes it
        // back to that same setting.
        this.StopTestOnResponse = this.autoTestSettingService.StopTestOnNoResponse;
        this.WhTestMethodOptions =
            SettingsAsBoolArrayHelpers.SetBooleanArray((int)this.autoTestSettingService.WHTestMethod, 2);
        this.AcceptableNoisePauseEnabled = this.autoTestSettingService.AcceptableNoisePauseEnabled;

        // Needed because the PassCount setter skips the evaluation when the loaded count equals
        // the current one.
        this.EvaluateButtonStates();
    }

    /// <summary>
    /// Handler for SettingsSaveEvent. It copies every property back into the service and calls Save
    /// only after all values have been assigned.
    /// </summary>
    private void SaveSettings()
    {
        this.autoTestSettingService.Frequencies = this.TestFreqsCollectionSettingViewModel.GetArrayForSave();
        this.autoTestSettingService.FrequencyRepeatNumber = this.FrequencyRepeatNumber;
        this.autoTestSettingService.MinimalThreshold = this.SelectedMinimalThreshold;
        this.autoTestSettingService.PeaksAndValleys = this.SelectedPeaksAndValleys;
        this.autoTestSettingService.Retesting1kHz = this.Retesting1kHz;
        this.autoTestSettingService.Reversals = this.SelectedReversals;
        // The index of the true option is cast straight to Ear; test type, step level and WH test
        // method below use the same conversion.
        this.autoTestSettingService.SelectedEar = (Ear)SettingsAsBoolArrayHelpers
            .GetTrueElementIndex(this.SelectedEarsOptions);
        this.autoTestSettingService.SelectedTestType = (AudiogramTestType)SettingsAsBoolArrayHelpers
                                                                   .GetTrueElementIndex(this.SelectedTestTypeOptions);
        this.autoTestSettingService.ShowTestedFrequency = this.ShowTestedFrequency;
        this.autoTestSettingService.SimpleResultsPassCount = this.PassCount;
        this.autoTestSettingService.StepLevel = (StepLevel)SettingsAsBoolArrayHelpers
            .GetTrueElementIndex(this.StepLevelOptions);
        this.autoTestSettingService.StopTestOnNoResponse = this.StopTestOnResponse;
        this.autoTestSettingService.TestStartingLevel = this.SelectedTestStartingLevel;
        this.autoTestSettingService.WHTestMethod = (WHTestMethod)SettingsAsBoolArrayHelpers
            .GetTrueElementIndex(this.WhTestMethodOptions);

        // == Settings Do Service Adaptation ==
        this.autoTestSettingService.AcceptableNoisePauseEnabled = this.acceptableNoisePauseEnabled;
        this.autoTestSettingService.Save();
    }

    #endregion
}
}
