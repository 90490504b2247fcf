/*
 * Builds and tracks view models for the speech reading sets of staged audiometry tests. SetTest
 * parses one test as the current, editable test, and AddTest parses other tests as checked
 * comparison sets. Both feed the shared SpeechResults collection and the visibleTestToViewModel
 * map, which records which sets belong to which test. CreateTests also pushes the current test's
 * left and right sets into the ReadingSetViewModelLocator, which CheckSrtWithoutNormCurves later
 * reads. Two commands add or remove readings at a decibel/percentage point on the current test and
 * publish ReadingsCollecionChanged, while settings, the reading type holder and the SRT provider
 * drive the norm curves, the discrimination ticks and the four SRT values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Extensions;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Model.Audiometry.ReadingTypesTranslations;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Audiometer.Events;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Providers;
using Ear = ObdeVex.Domain.Ear;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Modules.Audiometer.ViewModels.Speech
{
    /// <summary>
    /// Holds state across SetTest calls: sets of a previous current test survive a switch only
    /// while they are checked.
    /// </summary>
    public class SpeechTestResultViewModel : BindableBase
    {
        #region fields

        private readonly AudiogramParser audiogramParser;
        private readonly IEventAggregator eventAggregator;
        private readonly NormCurvesVmServiceFactory normCurvesServiceFactory;
        private readonly ReadingSetViewModelLocator readingSetViewModelLocator;
        private readonly SrtProvider srtProvider;
        private ICommand addReadingRequested;
        private ObservableCollection<BaseReadingSetViewModel> audiogramResults;
        /// <summary>
        /// The test whose sets are selected and editable. It is null until SetTest supplies one,
        /// and while it is null neither command can execute.
        /// </summary>
        private StagingTest currentTest;
        private bool descriminationLineVisible;
        private double? displayLeftSrt;
        private double? displayRightSrt;
        /// <summary>
        /// Decibel level compared against each reading in RemovedReadingFilter; only readings at
        /// exactly this level pass.
        /// </summary>
        private int editedDecibelsLevel;
        private IconSets iconsSet;
        private SpeechReadingSetViewModel leftEarVM;
        /// <summary>
        /// Presented values come from the norm-aware GetSrt overload when a norm applies, and
        /// Display values come from the plain one. UpdateSRT resets and refills all four.
        /// </summary>
        private double? presentedLeftSrt;
        private double? presentedRightSrt;
        private ReadingTypeHolder readingTypeHolder;
        private DelegateCommand<SpeechReadingViewModel> removeReadingRequest;
        private SpeechReadingSetViewModel rightEarVM;
        private Ear selectedEar;
        #endregion

        #region constructors

        public SpeechTestResultViewModel(
            ReadingTypeHolder                   readingTypeHolder, 
            IEventAggregator eventAggregator,
            SettingsService                     settings,
            ObservableCollection<BaseReadingSetViewModel>      presentedTests,
            AudiogramParser                     audiogramParser,
            TestColorProvider          testColorProvider,
            ReadingSetViewModelLocator  readingSetViewModelLocator, 
            SrtProvider                         srtProvider,
            NormCurvesVmServiceFactory          normCurvesServiceFactory)
        {
            // A null holder, SRT provider, event aggregator or settings skips the storage and
            // subscription for that dependency.
            if(readingTypeHolder != null)
            {
                this.readingTypeHolder              = readingTypeHolder;
                readingTypeHolder.ReadingTypeModelChanged += ReadingTypeHolder_ReadingTypeModelChanged;
                
                // The holder starts on the right ear. The field is then set directly, so the
                // property setter does not write back to the holder.
                readingTypeHolder.SelectedEar       = Ear.Right;
            }
            this.eventAggregator = eventAggregator;
            this.audiogramParser = audiogramParser;
            this.testColorProvider = testColorProvider;
            this.readingSetViewModelLocator = readingSetViewModelLocator;
            this.normCurvesServiceFactory = normCurvesServiceFactory;

            selectedEar = Ear.Right;

            if(srtProvider != null)
            {
                this.srtProvider                    = srtProvider;
                // When the provider reports its SRT invalid, UpdateSRT recomputes all four SRT
                // properties.
                srtProvider.SrtInvalid += SrtChanged;
                
            }
            AudiogramResults = presentedTests;

            // Keeps LeftEarVM and RightEarVM pointing at the first left and first right set
            // whenever SpeechResults changes.
            SpeechResults.CollectionChanged += SpeechResults_CollectionChanged;
            
            InitializeCommands();

            eventAggregator?.GetEvent<IconsSetChanged>().Subscribe(IconsSetChanged);

            eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(ReloadSettings);

            // Predicate over readings. It returns true only for a reading of a set in
            // SpeechResults that meets every condition: the set's syllabication equals the
            // holder's or is unset; its aided type and resolved conduction type match the
            // holder's; the reading's decibels equal EditedDecibelsLevel; and its ear is Both for
            // bone conduction or the selected ear otherwise. The lambda reads the
            // readingTypeHolder parameter, not the field.
            RemovedReadingFilter = t =>
            {
                // Bone readings are stored on Ear.Both, so for bone conduction Ear.Both replaces
                // the selected ear before comparing.
                var conductionType      = readingTypeHolder.ConductionType == ConductionType.Bone ? Ear.Both : readingTypeHolder.SelectedEar;
                var readingSet          = SpeechResults.FirstOrDefault(srs => srs.SpeechReadings.Contains(t));
                if (readingSet != null
                 && (readingSet.Syllabication == readingTypeHolder.Syllabication || !readingSet.Syllabication.HasValue)
                 && readingSet.AidedType == readingTypeHolder.AidedType
                 && t is SpeechReadingViewModel reading
                 && ConductionTypeResolver.ResolveForSpeech(reading.SpeechReadingType) == this.readingTypeHolder.ConductionType
                 && reading.Decibels == EditedDecibelsLevel
                 )
                {
                    return reading.Ear == conductionType;
                }
                return false;
            };
            // settings is assigned before ReloadSettings runs, because ReloadSettings and
            // UpdateSRT read it without a null check.
            if (settings != null)
            {
                this.settings = settings;
                IconsSet = settings.IconsSet;
                ReloadSettings();
            }
        }

        /// <summary>
        /// Leaves every injected dependency, the commands and RemovedReadingFilter unset. Only the
        /// collections and the map created by field initializers exist.
        /// </summary>
        protected SpeechTestResultViewModel()
        {
        }

        #endregion constructors

        public ICommand AddReadingRequested
        {
            get => addReadingRequested;
            set => SetProperty(ref addReadingRequested, value);
        }

        public ObservableCollection<BaseReadingSetViewModel> AudiogramResults
        {
            get => audiogramResults;
            // Only code in this assembly can replace the collection; the public constructor fills
            // it from presentedTests.
            internal set =>  SetProperty(ref audiogramResults, value);
        }

        public bool DescriminationLineVisible
        {
            get => descriminationLineVisible;
            set => SetProperty(ref descriminationLineVisible, value);
        }

        public double? DisplayLeftSrt
        {
            get => displayLeftSrt;
            private set => SetProperty(ref displayLeftSrt, value);
        }

        public double? DisplayRightSrt
        {
            get => displayRightSrt;
            private set => SetProperty(ref displayRightSrt, value);
        }

        public int EditedDecibelsLevel
        {
            get => editedDecibelsLevel;
            set => SetProperty(ref editedDecibelsLevel, value);
        }

        public IconSets IconsSet
        {
            get => iconsSet;
            set => SetProperty(ref iconsSet, value);
        }

        public SpeechReadingSetViewModel LeftEarVM
        {
            get => leftEarVM;
            set => SetProperty(ref leftEarVM, value);
        }

        public double? PresentedLeftSrt
        {
            get => presentedLeftSrt;
            private set => SetProperty(ref presentedLeftSrt, value);
        }

        public double? PresentedRightSrt
        {
            get => presentedRightSrt;
            private set => SetProperty(ref presentedRightSrt, value);
        }

        public ReadingTypeHolder ReadingTypeHolderVM
        {
            get => readingTypeHolder;
            set => SetProperty(ref readingTypeHolder, value);
        }

        /// <summary>
        /// Set only by the public constructor; it is null when the protected constructor is used.
        /// </summary>
        public Func<INotifyPropertyChanged, bool> RemovedReadingFilter { get; }

        public DelegateCommand<SpeechReadingViewModel> RemoveReadingRequest
        {
            get => removeReadingRequest;
            set => SetProperty(ref removeReadingRequest, value);
        }

        public SpeechReadingSetViewModel RightEarVM
        {
            get => rightEarVM;
            set => SetProperty(ref rightEarVM, value);
        }

        public Ear SelectedEar
        {
            get => selectedEar;
            set
            {
                // Only an actual change is pushed to the holder.
                // ReadingTypeHolder_ReadingTypeModelChanged copies the holder's ear back here, and
                // an unchanged value stops at this check.
                if(SetProperty(ref selectedEar, value))
                {
                    readingTypeHolder.SelectedEar = selectedEar;
                }
            }
        }


        /// <summary>
        /// Maps each shown test to the set view models built from it. The current test's entry may
        /// also hold sets added by AddReadingRequested, and a test whose data did not parse has no
        /// entry.
        /// </summary>
        private readonly Dictionary<StagingTest, List<SpeechReadingSetViewModel>> visibleTestToViewModel = new Dictionary<StagingTest, List<SpeechReadingSetViewModel>>();

        public ObservableCollection<AdditionalTickViewModel> AdditionalTicks { get; } = new ObservableCollection<AdditionalTickViewModel>();
        public ObservableCollection<NormCurveViewModel> NormCurves { get; } = new ObservableCollection<NormCurveViewModel>();
        /// <summary>
        /// Holds sets of the current test (selected) and of comparison tests (checked) together.
        /// The commands and GetCurrentReadingSets tell them apart by IsSelected.
        /// </summary>
        public ObservableCollection<SpeechReadingSetViewModel> SpeechResults { get; } = new ObservableCollection<SpeechReadingSetViewModel>();

        public void AddTest(StagingTest test)
        {
            // A null test is ignored.
            if(test != null)
            {
                if(!visibleTestToViewModel.ContainsKey(test))
                {
                    // If parsing fails, nothing is recorded, so a later AddTest for the same test
                    // tries to parse again.
                    if (this.audiogramParser.TryParse(test.Data, out AudiometryTest newTests))
                    {
                        // Comparison sets are built unselected and checked, in the test's non-main
                        // color. CreateTests pushes only selected sets to the locator, so the
                        // locator is untouched here.
                        var reactingSet = CreateTests(test, newTests, false, true);

                        visibleTestToViewModel.Add(test, reactingSet);
                        SpeechResults.AddRange(reactingSet);
               
                    }
                }
                else
                {
                    // An already mapped test, such as a former current test, is re-checked and
                    // recolored instead of being parsed again.
                    foreach(var set in visibleTestToViewModel[test])
                    {
                        set.IsChecked = true;
                        set.Brush     = testColorProvider.GetNonMainColor(test);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the selected sets back into ReadingSet models. Sets with no readings produce
        /// nothing, so an empty selection gives an empty list.
        /// </summary>
        public virtual List<ReadingSet> GetCurrentReadingSets()
        {
            var mainAudiogramReadingSets = new List<ReadingSet>();

            var speechReadingSetViewModels = SpeechResults.Where(e => e.IsSelected);
            foreach (var viewModel in speechReadingSetViewModels)
            {
                if (viewModel.SpeechReadings.Any())
                {
                    // The set's conduction type is taken from its first reading only, and the
                    // builder applies it to the whole set.
                    var resolvedReadingSetType = ConductionTypeResolver.ResolveForSpeech(viewModel.SpeechReadings.First().SpeechReadingType);

                    var srb = new SpeechReadingSetBuilder(viewModel.Ear, resolvedReadingSetType)
                                            .WithAided(viewModel.AidedType);

                    if (viewModel.Syllabication.HasValue)
                    {
                        srb.WithSyllabication(viewModel.Syllabication.Value);
                    }
                    
                    using (var sr = viewModel.SpeechReadings.GetEnumerator())
                    {
                        while (sr.MoveNext())
                        {
                            var speechReadingVM = sr.Current;

                            // Readings without a decibel value are dropped. Decibels and
                            // percentage are cast to int, so a percentage of 72.9 is stored as 72.
                            if (speechReadingVM.Decibels.HasValue)
                            {
                                srb.HavingReading(speechReadingVM.SpeechReadingType, (int)speechReadingVM.Decibels.Value, (int)speechReadingVM.Percentage, b => b.WithMasking(speechReadingVM.Masked));
                            }
                        }
                    }


                    mainAudiogramReadingSets.Add(srb.Build());
                    
                }
            }

            return mainAudiogramReadingSets;
        }

        public void RemoveTest(StagingTest test)
        {
            // The dictionary throws ArgumentNullException for a null test, and an unmapped test is
            // a no-op. currentTest is not cleared here, so removing the current test leaves it
            // current with no sets shown.
            if (visibleTestToViewModel.TryGetValue(test, out var matchingAudiograms))
            {
                foreach (var baseReadingSetViewModel in matchingAudiograms)
                {
                    SpeechResults.Remove(baseReadingSetViewModel);
                }
                visibleTestToViewModel.Remove(test);
            }
        }


        public void SetTest(StagingTest newTest)
        {
            // Setting the same test again does nothing, so its sets are not rebuilt.
            if(currentTest != newTest)
            {
                if (currentTest != null && visibleTestToViewModel.TryGetValue(currentTest, out var currentTestModelAudiograms))
                {
                    // currentTest has no entry when its data did not parse, or when RemoveTest
                    // was called for it earlier.

                    foreach (var currentVisibleTestSet in currentTestModelAudiograms.ToList())
                    {
                        // Every set of the old test loses its selection. Checked sets stay in
                        // SpeechResults as comparison sets and unchecked ones disappear; ToList
                        // lets the loop remove items from the list it walks.
                        currentVisibleTestSet.IsSelected = false;
                        if (!currentVisibleTestSet.IsChecked)
                        {
                            SpeechResults.Remove(currentVisibleTestSet);

                            // Only this unchecked set leaves the map entry; checked sets of this
                            // test stay mapped.
                            currentTestModelAudiograms.Remove(currentVisibleTestSet);
                        }
                    }

                    // A test left with no sets loses its map entry, so a later AddTest parses it
                    // again.
                    if (visibleTestToViewModel.ContainsKey(currentTest) && !visibleTestToViewModel[currentTest].Any())
                    {
                        visibleTestToViewModel.Remove(currentTest);
                    }
                }

                // currentTest changes even when the new data fails to parse. The test then has no
                // sets, yet the commands can still execute and start new sets under it.
                currentTest = newTest;

                if (newTest != null)
                {
                    // Sets of the new test are built selected and unchecked, with the main brush
                    // of each ear. CreateTests clears the locator's left and right speech
                    // collections and refills them with these sets.
                    if (this.audiogramParser.TryParse(newTest.Data, out AudiometryTest newTests))
                    {
                        var reactingSets = CreateTests(newTest, newTests, true, false);

                        // If the test is already shown because it was added for comparison, its
                        // shown sets are replaced by the freshly built ones, which CreateTests
                        // has pushed into the locator.
                        if (visibleTestToViewModel.TryGetValue(newTest, out var shownSets))
                        {
                            foreach (var shownSet in shownSets)
                            {
                                SpeechResults.Remove(shownSet);
                            }
                            // The fresh sets stay checked when any replaced set was checked, so a
                            // test shown for comparison remains checked after becoming current.
                            reactingSets.ForEach(s => s.IsChecked = shownSets.Any(x => x.IsChecked));
                            visibleTestToViewModel.Remove(newTest);
                        }
                        // Add requires that no entry exists for the key; the branch above removes
                        // any old entry first.
                        visibleTestToViewModel.Add(newTest, reactingSets);
                        SpeechResults.AddRange(reactingSets);

                    }
                }
            }
        }

        /// <summary>
        /// Readings can be changed only on a writable test with a conduction type and ear chosen.
        /// Nothing can be changed if no current test is set.
        /// </summary>
        private bool CanUserModifyPoint()
        {
            // Serves as the can-execute check of both commands; the add command also needs a
            // non-null point.
            return currentTest != null
                && !currentTest.IsReadOnly 
                && readingTypeHolder.ConductionType != ConductionType.NA
                && readingTypeHolder.SelectedEar != Ear.None;
        }


        private void CheckSrtWithoutNormCurves()
        { 
            // An ear gets the plain SRT for both values only when it has sets in the locator and
            // none of them has a syllabication. Otherwise the values stay as UpdateSRT reset them;
            // for example, two left sets where one is Multi give no left value here.
            if(readingSetViewModelLocator.LeftSpeechReadingSets.Any())
            {
                if (readingSetViewModelLocator.LeftSpeechReadingSets.All(x => !x.Syllabication.HasValue))
                {
                    DisplayLeftSrt = srtProvider.GetSrt(Ear.Left, null, null);
                    PresentedLeftSrt = DisplayLeftSrt;
                }
            }
            if (readingSetViewModelLocator.RightSpeechReadingSets.Any())
            {
                if (readingSetViewModelLocator.RightSpeechReadingSets.All(x => !x.Syllabication.HasValue))
                {
                    DisplayRightSrt = srtProvider.GetSrt(Ear.Right, null, null);
                    PresentedRightSrt = DisplayRightSrt;
                }
            }
        }

        /// <summary>
        /// Builds one view model per speech reading set of the parsed test. Each set is colored
        /// with the main brush of its ear when selected, or with the test's non-main color
        /// otherwise.
        /// </summary>
        private List<SpeechReadingSetViewModel> CreateTests(StagingTest stagingTest, AudiometryTest newTests, bool isSelected, bool isChecked)
        {
            var matchingReadingSets = new List<SpeechReadingSetViewModel>();
            foreach (var readingSet in newTests.ReadingSets.Where(e => e.IsSpeechSet()))
            {
                Brush brush;
                if(isSelected)
                {
                    brush = testColorProvider.GetMainBrush(readingSet.Ear);
                }
                else
                {
                    brush = testColorProvider.GetNonMainColor(stagingTest);
                }
                if (readingSet.ConductionType == ConductionType.SpeechInNoise 
                 || readingSet.ConductionType == ConductionType.NA)
                {
                    matchingReadingSets.Add(new SpeechReadingSetViewModel(readingSet, brush) {IsSelected = isSelected, IsChecked = isChecked });
                }
                else
                {
                    matchingReadingSets.Add(new SpeechReadingSetViewModel(readingSet, brush) { IsSelected = isSelected, IsChecked = isChecked });
                }
            }

            // These queries are lazy and filter on IsSelected. For unselected sets they are empty,
            // and the locator receives nothing.
            var speechReadingSetLeftData    = matchingReadingSets.Where(e => e.Ear == Ear.Left && e.IsSelected);
            var speechReadingSetRightData   = matchingReadingSets.Where(e => e.Ear == Ear.Right && e.IsSelected);

            if (readingSetViewModelLocator != null)
            {
                // Only building a current test clears the locator, so it never holds sets of two
                // current tests. Sets with an ear other than Left or Right are never added.
                if (isSelected)
                {
                    readingSetViewModelLocator.ClearLeftSpeechCollection();
                    readingSetViewModelLocator.ClearRightSpeechCollection();
                }
                if(speechReadingSetLeftData.Any())
                {
                    readingSetViewModelLocator.AddToLeftSpeech(speechReadingSetLeftData);
                }
                if (speechReadingSetRightData.Any())
                {
                    readingSetViewModelLocator.AddToRightSpeech(speechReadingSetRightData);
                }
            }

            return matchingReadingSets;
        }


        private void IconsSetChanged(IconSets obj)
        {
            IconsSet = obj;
        }

        private void InitializeCommands()
        {
            // The point's X is the decibel level and Y is the percentage. The command runs only
            // for a non-null point while CanUserModifyPoint holds.
            AddReadingRequested     = new DelegateCommand<Point?>(
                p        =>
                        {
                            // Syllabication is kept only for speech-in-noise sets; other
                            // conduction types build sets without it.
                            var syllabication = readingTypeHolder.ConductionType == ConductionType.SpeechInNoise ? (Syllabication?)readingTypeHolder.Syllabication : null;

                            var targetEar = readingTypeHolder.ConductionType == ConductionType.Bone ? Ear.Both : readingTypeHolder.SelectedEar;

                            // A non-bone type with Both selected is refused, since only bone
                            // readings go on Ear.Both.
                            if(readingTypeHolder.ConductionType != ConductionType.Bone && targetEar == Ear.Both)
                            {
                                return;
                            }

                            var toneReadingType = ToneReadingTypeResolver.Resolve(new ReadingType(readingTypeHolder.ConductionType, readingTypeHolder.NoResponse));
                            // Masking follows the holder, except that UThreshold and
                            // RefusedToComplete readings are never masked.
                            var masked = readingTypeHolder.Masked && toneReadingType != ToneSpeechReadingType.UThreshold && toneReadingType != ToneSpeechReadingType.RefusedToComplete;

                            // Only selected, non-empty sets of the target ear whose first reading
                            // resolves to the holder's conduction type qualify. A set whose
                            // readings were all removed is not reused, so the next add creates a
                            // fresh one.
                            var candidateSets = SpeechResults.Where(set => set.Ear == targetEar
                                                                 && set.IsSelected
                                                                 && set.AidedType == readingTypeHolder.AidedType
                                                                 && set.SpeechReadings.Any()
                                                                 && ConductionTypeResolver.ResolveForSpeech(set.SpeechReadings.FirstOrDefault().SpeechReadingType) == readingTypeHolder.ConductionType);
                            SpeechReadingSetViewModel reactingSet;

                            // Speech in noise also matches syllabication, so single- and
                            // multi-syllable sets of one ear stay apart. The aided check inside
                            // these lambdas repeats the candidate filter.
                            if(readingTypeHolder.ConductionType == ConductionType.SpeechInNoise)
                            {
                                reactingSet = candidateSets.FirstOrDefault(set => set.Syllabication == readingTypeHolder.Syllabication && set.AidedType == readingTypeHolder.AidedType);
                            }
                            else if (readingTypeHolder.ConductionType == ConductionType.Bone)
                            {
                                reactingSet = candidateSets.FirstOrDefault(set => set.AidedType == readingTypeHolder.AidedType);
                            }
                            else
                            {
                                reactingSet = candidateSets.FirstOrDefault();
                            }
                            

                            // No matching set yet, so a new one is created on the editable test.
                            // The map entry is created if the current test has none.
                            if (reactingSet == null)
                            {
                                // The new set is selected and mapped to the current test, so
                                // SetTest handles it with the test's other sets. A left or right
                                // set is also pushed to the locator for the SRT; a Both set is
                                // not.
                                reactingSet = new SpeechReadingSetViewModel(new SpeechReadingSetBuilder(targetEar, readingTypeHolder.ConductionType)
                                                                            .WithSyllabication(syllabication)
                                                                            .WithAided(readingTypeHolder.AidedType)
                                                                            .Build(),
                                                                            testColorProvider.GetMainBrush(targetEar)) { IsSelected = true };
                                if (!visibleTestToViewModel.TryGetValue(currentTest, out var currentSets))
                                {
                                    currentSets = new List<SpeechReadingSetViewModel>();
                                    visibleTestToViewModel.Add(currentTest, currentSets);
                                }
                                currentSets.Add(reactingSet);
                                SpeechResults.Add(reactingSet);

                                if (targetEar == Ear.Left)
                                {
                                    readingSetViewModelLocator.AddToLeftSpeech(new List<SpeechReadingSetViewModel>() { reactingSet });
                                }
                                if (targetEar == Ear.Right)
                                {
                                    readingSetViewModelLocator.AddToRightSpeech(new List<SpeechReadingSetViewModel>() { reactingSet });
                                }
                            }

                            // Readings are matched on the decibel level truncated to int, so a
                            // point at 42.7 dB updates an existing 42 dB reading instead of adding
                            // a second one.
                            if (reactingSet.SpeechReadings.Any(r => r.Decibels == (int)p.Value.X))
                            {
                                var speechReading                   = reactingSet.SpeechReadings.First(r => r.Decibels == (int)p.Value.X);
                                // An update keeps Y unchanged, while a new reading gets Y
                                // truncated to int; only this update branch calls RefreshSrt.
                                speechReading.Percentage            = p.Value.Y;
                                speechReading.SpeechReadingType     = toneReadingType;
                                speechReading.Masked                = masked;
                                srtProvider.RefreshSrt();
                            }
                            else
                            {
                                var speechReadingViewModel = new SpeechReadingViewModel(new SpeechReadingBuilder(toneReadingType, (int)p.Value.X, (int)p.Value.Y)
                                                                                                                            .WithMasking(readingTypeHolder.Masked)
                                                                                                                            .Build(),
                                                                                                                reactingSet.Ear,
                                                                                                                readingTypeHolder.AidedType,
                                                                                                                reactingSet.Brush);

                                // The builder took the holder's raw Masked flag; this overwrites
                                // it with the value that clears masking for UThreshold and
                                // RefusedToComplete.
                                speechReadingViewModel.Masked = masked;
                                reactingSet.SpeechReadings.Add(speechReadingViewModel);
                            }

                            // Published with the current test after either branch.
                            eventAggregator?.GetEvent<ReadingsCollecionChanged>().Publish(this.currentTest);
                        },
                p        => p != null && CanUserModifyPoint());

            RemoveReadingRequest    = new DelegateCommand<SpeechReadingViewModel>(speechReading =>
                                                                                       {
                                                                                           // Only a selected set loses the reading. If the
                                                                                           // reading is found only in a comparison set, nothing
                                                                                           // is removed but the event is still published; the
                                                                                           // can-execute check ignores which reading is passed.
                                                                                           SpeechResults.FirstOrDefault(t =>
                                                                                                               t.SpeechReadings.Contains(speechReading) && t.IsSelected)?.SpeechReadings.Remove(speechReading);

                                                                                           eventAggregator?.GetEvent<ReadingsCollecionChanged>().Publish(this.currentTest);
                                                                                       },
                                                                                        speechReading => CanUserModifyPoint());
        }

        private void ReadingTypeHolder_ReadingTypeModelChanged(object sender, EventArgs e)
        {
            // Any holder change, not only an ear change, ends in a full SRT recomputation.
            SelectedEar = this.readingTypeHolder.SelectedEar;

            UpdateSRT();
        }

        private void ReloadSettings()
        {

            // Runs on construction and on every SettingsSaveEvent. Curves and ticks are rebuilt
            // from scratch, so repeated saves do not accumulate them.
            NormCurves.Clear();
            UpdateDescriminationLine();
            if (this.settings.SingleSyllabicNormsVisible)
            {
               NormCurves.AddRange(this.normCurvesServiceFactory.CreateNormCurves(Syllabication.Single, NormTypes.PhoneNorm));
            }
            
            if (this.settings.MultiSyllabicNormsVisible)
            {
                NormCurves.AddRange(this.normCurvesServiceFactory.CreateNormCurves(Syllabication.Multi, NormTypes.PhoneNorm));
            }


            // The SRT depends on which norms are visible, so it is refreshed after the curves.
            UpdateSRT();
        }

        private void SpeechResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Takes the first set of each ear from any test, current or comparison; the value is
            // null when that ear has none.
            LeftEarVM  = SpeechResults.FirstOrDefault(el => el.Ear == Ear.Left);
            RightEarVM = SpeechResults.FirstOrDefault(el => el.Ear == Ear.Right);
        }

        private SettingsService settings;
        private readonly TestColorProvider testColorProvider;

        private void SrtChanged(object sender, EventArgs e)
        {
            UpdateSRT();
        }

        private void UpdateDescriminationLine()
        {
            DescriminationLineVisible = settings.Show50PercentDiscriminaitonLine;
            AdditionalTicks.Clear();
            // Ticks come only from the multi-syllabic phone norm, and norm points missing a
            // decibel or percent value are skipped.
            if (settings.MultiSyllabicNormsVisible
                && settings.PhoneNormMultiSyllabic != null)
            {
                var calculator          = new SrtCalculator();
                var srtCalculationReadings = settings.PhoneNormMultiSyllabic.Where(el => el.Db.HasValue && el.Percent.HasValue).Select(el => new SrtCalculationReading(el.Db.Value, el.Percent.Value));

                var srt = calculator.CalculateSrt(srtCalculationReadings);

                if (srt.HasValue)
                {
                    // The ticks sit 30 and 50 dB above the norm's SRT. For example, an SRT of 20
                    // dB gives ticks at 50 and 70, each labelled with the decibel abbreviation.
                    AdditionalTicks.AddRange(new [] 
                    { 
                        new AdditionalTickViewModel() { Position = srt.Value + 30, Text = 30.ToString() + Resources.Decibels_Abbreviation }, 
                        new AdditionalTickViewModel() { Position = srt.Value + 50, Text = 50.ToString() + Resources.Decibels_Abbreviation } 
                    });

                }
            }
        }

        private void UpdateSRT()
        {
            // Without a provider, the four SRT values keep whatever they held.
            if (srtProvider == null)
            {
                return;
            }

            Syllabication? normType = null;

            // Resetting first keeps values from an earlier holder state from leaking through the
            // ?? below.
            PresentedLeftSrt    = null;
            DisplayLeftSrt      = null;
            PresentedRightSrt   = null;
            DisplayRightSrt     = null;
            CheckSrtWithoutNormCurves();
                
            // A norm applies only when the holder's syllabication has its norms visible, with
            // Single checked first. For example, multi norms visible with the holder on Single
            // gives no norm, so only the values from CheckSrtWithoutNormCurves remain.
            if (settings.SingleSyllabicNormsVisible && readingTypeHolder.Syllabication == Syllabication.Single)
            {
                normType = Syllabication.Single;
            }
            else if (settings.MultiSyllabicNormsVisible && readingTypeHolder.Syllabication == Syllabication.Multi)
            {
                normType = Syllabication.Multi;
            }

            if(normType.HasValue)
            {
                // The ?? keeps values set by CheckSrtWithoutNormCurves, so an ear whose sets lack
                // syllabication is never overwritten by the norm-based lookup.
                PresentedLeftSrt = PresentedLeftSrt ?? srtProvider.GetSrt(Ear.Left, readingTypeHolder.Syllabication, normType, NormTypes.PhoneNorm);

                DisplayLeftSrt   = DisplayLeftSrt ?? srtProvider.GetSrt(Ear.Left, readingTypeHolder.Syllabication, null);

                PresentedRightSrt = PresentedRightSrt ?? srtProvider.GetSrt(Ear.Right, readingTypeHolder.Syllabication, normType, NormTypes.PhoneNorm);

                DisplayRightSrt = DisplayRightSrt ?? srtProvider.GetSrt(Ear.Right, readingTypeHolder.Syllabication, null);
               
            }
        }
    }
}
