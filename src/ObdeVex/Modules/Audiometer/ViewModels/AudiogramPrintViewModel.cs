/*
 * Prepares the data for one printed audiogram page from tone results, speech results, settings and
 * calculators, all passed in a single constructor argument object. It splits the selected visible
 * tone reading sets by ear, conduction type and aided type, and it sets flags that say which kinds
 * of readings are present. It also works out summary values: PTA, NIHL, PHL and SRT. It loads norm
 * curves according to the printout settings. All of this happens once, in the constructor, and the
 * order of steps matters because the SRT step reads SpeechTest and norm-curve loading reads fields
 * assigned just before it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bralera.DataProvider;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Audiometer.Services;

namespace ObdeVex.Modules.Audiometer.ViewModels
{
    public class AudiogramPrintViewModel : Prism.Mvvm.BindableBase
    {
        /// <summary>
        /// Used only by LoadNormCurves, along with settings; both are assigned near the end of the
        /// constructor, so they are null while the earlier steps run.
        /// </summary>
        private readonly NormCurvesVmServiceFactory normCurvesServiceFactory;
        private readonly SettingsService settings;
        private AudiogramLayout audiogramLayoutFromSettings;

        private bool isAirAidedMaskedVisible;
        private bool isAirAidedVisible;
        private bool isAirConductionMaskedVisible;
        private bool isAirConductionVisible;
        private bool isBoneConductionMaskedVisible;
        private bool isBoneConductionVisible;
        private bool isFreeFieldAidedVisible;
        private bool isFreeFieldVisible;
        private bool isNIHLVisible;
        private bool isRightToLeftFlowDirectionLanguageSet;
        private double? leftNIHL;
        private bool nonNormSrtVisible;
        private bool normMultiSrtVisible;
        private bool normSingleSrtVisible;
        private string pageNumber;
        private IPatient patient;
        private double? phl;
        private bool phlVisible;
        private double? ptaLeft;
        private double? ptaRight;
        private double? rightNIHL;
        private double? srtLeft;
        private double? srtMonoLeft;
        private double? srtMonoRight;
        private double? srtMultiLeft;
        private double? srtMultiRight;
        private double? srtRight;
        private ToneResultViewModel toneResultVM;

        /// <summary>
        /// Created once and get-only, so a binding keeps the same instance while LoadNormCurves
        /// clears and refills it.
        /// </summary>
        public ObservableCollection<NormCurveViewModel> NormCurves { get; } = new ObservableCollection<NormCurveViewModel>();

        /// <summary>
        /// Every derived value is computed here, in order: reading-set filters, presence flags,
        /// SRT, PTA, NIHL, PHL, then norm curves. Moving a step ahead of the data it reads would
        /// break it.
        /// </summary>
        public AudiogramPrintViewModel(AudiogramPrintViewModelContructorArguments arguments)
        {
            AudiogramLayoutFromSettings = arguments.Settings.AudiogramLayout;
            AudiobandsVisible = arguments.Settings.PrintoutAudiobandsVisible;
            SpeechBananaVisible = arguments.Settings.PrintoutSpeechBananaVisible;
            ToneResultVM = arguments.ToneResults;

            Patient = arguments.Patient;

            // Holds every visible reading set whatever its IsSelected state, unlike the filtered
            // properties below.
            Tests = ToneResultVM.VisibleReadingSets;
            // These Where queries are deferred: each enumeration re-runs the filter over the
            // VisibleReadingSets collection taken here, so later enumerations see current
            // IsSelected values and collection contents.
            LeftAirTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Left &&
                                                                      t.ConductionType == Model.Audiometry.ConductionType.Air &&
                                                                      t.AidedType == Model.Audiometry.AidedType.Unaided);
            LeftAirAidedTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Left &&
                                                                           t.ConductionType == Model.Audiometry.ConductionType.Air &&
                                                                           t.AidedType == Model.Audiometry.AidedType.Aided);
            // No AidedType test for bone, so aided and unaided bone sets both land in
            // LeftBoneTests; the same holds for RightBoneTests.
            LeftBoneTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Left &&
                                                                       t.ConductionType == Model.Audiometry.ConductionType.Bone);
            LeftUclTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Left &&
                                                                      t.ConductionType == Model.Audiometry.ConductionType.UThreshold &&
                                                                      t.AidedType == Model.Audiometry.AidedType.Unaided);
            LeftUclAidedTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Left &&
                                                                           t.ConductionType == Model.Audiometry.ConductionType.UThreshold &&
                                                                           t.AidedType == Model.Audiometry.AidedType.Aided);
            LeftFreeFieldTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Left &&
                                                                            t.ConductionType == Model.Audiometry.ConductionType.FreeField &&
                                                                            t.AidedType == Model.Audiometry.AidedType.Unaided);
            LeftFreeFieldAidedTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Left &&
                                                                                 t.ConductionType == Model.Audiometry.ConductionType.FreeField &&
                                                                                 t.AidedType == Model.Audiometry.AidedType.Aided);

            RightAirTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Right &&
                                                                       t.ConductionType == Model.Audiometry.ConductionType.Air &&
                                                                       t.AidedType == Model.Audiometry.AidedType.Unaided);
            RightAirAidedTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Right &&
                                                                            t.ConductionType == Model.Audiometry.ConductionType.Air &&
                                                                            t.AidedType == Model.Audiometry.AidedType.Aided);
            RightBoneTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Right &&
                                                                        t.ConductionType == Model.Audiometry.ConductionType.Bone);
            RightUclTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Right &&
                                                                       t.ConductionType == Model.Audiometry.ConductionType.UThreshold &&
                                                                       t.AidedType == Model.Audiometry.AidedType.Unaided);
            RightUclAidedTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Right &&
                                                                            t.ConductionType == Model.Audiometry.ConductionType.UThreshold &&
                                                                            t.AidedType == Model.Audiometry.AidedType.Aided);
            RightFreeFieldTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Right &&
                                                                             t.ConductionType == Model.Audiometry.ConductionType.FreeField &&
                                                                             t.AidedType == Model.Audiometry.AidedType.Unaided);
            RightFreeFieldAidedTests = toneResultVM.VisibleReadingSets.Where(t => t.IsSelected && t.Ear == Domain.Ear.Right &&
                                                                                  t.ConductionType == Model.Audiometry.ConductionType.FreeField &&
                                                                                  t.AidedType == Model.Audiometry.AidedType.Aided);

            // Only readings of type MaskableToneReadingViewModel count toward the masked and
            // unmasked flags; OfType drops all others. For example, a single unmasked left-air
            // reading at 1000 Hz with no right-air readings makes this flag true and
            // IsAirConductionMaskedVisible false.
            IsAirConductionVisible = LeftAirTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => !d.Masked).Any()
                                     || RightAirTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => !d.Masked).Any();
            IsAirConductionMaskedVisible = LeftAirTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => d.Masked).Any()
                                           || RightAirTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => d.Masked).Any();
            // Unlike the air and bone flags, this flag counts every reading of any type, masked or
            // not; the free-field flags below work the same way.
            IsAirAidedVisible = LeftAirAidedTests.SelectMany(x => x.ToneReadings).Any() || RightAirAidedTests.SelectMany(x => x.ToneReadings).Any();
            IsAirAidedMaskedVisible = LeftAirAidedTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => d.Masked).Any()
                                      || RightAirAidedTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => d.Masked).Any();
            IsBoneConductionVisible = LeftBoneTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => !d.Masked).Any()
                                      || RightBoneTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => !d.Masked).Any();
            IsBoneConductionMaskedVisible = LeftBoneTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => d.Masked).Any()
                                            || RightBoneTests.SelectMany(x => x.ToneReadings.OfType<MaskableToneReadingViewModel>()).Where(d => d.Masked).Any();
            IsFreeFieldVisible = LeftFreeFieldTests.SelectMany(x => x.ToneReadings).Any() || RightFreeFieldTests.SelectMany(x => x.ToneReadings).Any();
            IsFreeFieldAidedVisible = LeftFreeFieldAidedTests.SelectMany(x => x.ToneReadings).Any() || RightFreeFieldAidedTests.SelectMany(x => x.ToneReadings).Any();

            // Must be assigned before CalculateSrt, because CheckSrtWithoutNormCurves enumerates
            // SpeechTest and LINQ fails on a null source.
            SpeechTest = arguments.SpeechResultsVM.SpeechResults;
            AudiobandsFromSettings = arguments.Settings.Audiobands;

            IconsSet = arguments.Settings.IconsSet;
            IsRightToLeftFlowDirectionLanguageSet = arguments.IsRightToLeftFlowDirectionLanguageSet;
            phlVisible = arguments.Settings.PhlCalculationEnabled;

            // Settings are passed as a parameter because the settings field is not assigned until
            // after this call.
            CalculateSrt(arguments.Settings, arguments.SrtProvider);

            // PTA for each ear uses only selected unaided air readings, flattened from all
            // matching sets into one list; bone, aided and free-field results do not affect it.
            ptaLeft = arguments.PtaCalculator.CalculatePTAIndicatorValue(LeftAirTests.SelectMany(x => x.ToneReadings).ToList());

            ptaRight = arguments.PtaCalculator.CalculatePTAIndicatorValue(RightAirTests.SelectMany(x => x.ToneReadings).ToList());

            isNIHLVisible = arguments.Settings.IsNIHLVisible;
            // NIHL gets the same readings as PTA, but as a deferred sequence, so the filter runs
            // again whenever the calculator enumerates it.
            LeftNIHL = arguments.NIHLCalculator.GetNIHLValue(LeftAirTests.SelectMany(x => x.ToneReadings));
            RightNIHL = arguments.NIHLCalculator.GetNIHLValue(RightAirTests.SelectMany(x => x.ToneReadings));

            // The PHL calculator takes ReadingSet model objects rather than view models, so each
            // ear's readings are copied into a fresh unaided air builder, keeping only
            // SpeechReadingType, Frequency and Decibels.
            var leftEar = new ToneReadingSetBuilder(
                Domain.Ear.Left,
                Model.Audiometry.ConductionType.Air,
                Model.Audiometry.AidedType.Unaided);

            // Readings from every selected left-air set are fed into this one builder, in set
            // order.
            foreach (var reading in LeftAirTests.SelectMany(x => x.ToneReadings))
            {
                leftEar.HavingReading(reading.SpeechReadingType, reading.Frequency, br => br.WithDecibels(reading.Decibels));
            }

            var rightEar = new ToneReadingSetBuilder(
                Domain.Ear.Right,
                Model.Audiometry.ConductionType.Air,
                Model.Audiometry.AidedType.Unaided);

            foreach (var reading in RightAirTests.SelectMany(x => x.ToneReadings))
            {
                rightEar.HavingReading(reading.SpeechReadingType, reading.Frequency, br => br.WithDecibels(reading.Decibels));
            }

            // The list always has two entries, left first and right second, even when an ear has
            // no readings.
            var readingSetDtos = new List<ReadingSet>
            {
                leftEar.Build(), rightEar.Build()
            };

            phl = arguments.PhlCalculator.CalculatePhl(readingSetDtos);

            // Assigned just before LoadNormCurves because it reads both fields; calling it any
            // earlier would dereference null.
            normCurvesServiceFactory = arguments.NormCurvesServiceFactory;
            settings = arguments.Settings;

            // Norm curves depend only on the printout settings, so they load even when
            // CalculateSrt skipped the norm-based SRT values.
            LoadNormCurves();
        }

        /// <summary>
        /// This and the other get-only settings values are captured once from the settings object
        /// and do not follow later settings changes.
        /// </summary>
        public Audiobands AudiobandsFromSettings { get; }

        public bool AudiobandsVisible { get; }

        public AudiogramLayout AudiogramLayoutFromSettings
        {
            get => audiogramLayoutFromSettings;
            set => SetProperty(ref audiogramLayoutFromSettings, value);
        }

        public IconSets IconsSet { get; }

        public bool IsAirAidedMaskedVisible
        {
            get => isAirAidedMaskedVisible;
            set => SetProperty(ref isAirAidedMaskedVisible, value);
        }

        public IPatient Patient
        {
            get => patient;
            set => SetProperty(ref patient, value);
        }

        public bool IsAirAidedVisible
        {
            get => isAirAidedVisible;
            set => SetProperty(ref isAirAidedVisible, value);
        }

        public bool IsAirConductionMaskedVisible
        {
            get => isAirConductionMaskedVisible;
            set => SetProperty(ref isAirConductionMaskedVisible, value);
        }

        public bool IsAirConductionVisible
        {
            get => isAirConductionVisible;
            set => SetProperty(ref isAirConductionVisible, value);
        }

        public bool IsBoneConductionMaskedVisible
        {
            get => isBoneConductionMaskedVisible;
            set => SetProperty(ref isBoneConductionMaskedVisible, value);
        }

        public bool IsBoneConductionVisible
        {
            get => isBoneConductionVisible;
            set => SetProperty(ref isBoneConductionVisible, value);
        }

        public bool IsFreeFieldAidedVisible
        {
            get => isFreeFieldAidedVisible;
            set => SetProperty(ref isFreeFieldAidedVisible, value);
        }

        public bool IsFreeFieldVisible
        {
            get => isFreeFieldVisible;
            set => SetProperty(ref isFreeFieldVisible, value);
        }

        public bool IsNIHLVisible
        {
            get => isNIHLVisible;
            set => SetProperty(ref isNIHLVisible, value);
        }

        public bool IsRightToLeftFlowDirectionLanguageSet
        {
            get => isRightToLeftFlowDirectionLanguageSet;
            set => SetProperty(ref isRightToLeftFlowDirectionLanguageSet, value);
        }

        /// <summary>
        /// Each of these get-only reading-set properties returns the deferred query built in the
        /// constructor.
        /// </summary>
        public IEnumerable<BaseReadingSetViewModel> LeftAirAidedTests { get; }

        public IEnumerable<BaseReadingSetViewModel> LeftAirTests { get; }

        public IEnumerable<BaseReadingSetViewModel> LeftBoneTests { get; }

        public IEnumerable<BaseReadingSetViewModel> LeftFreeFieldAidedTests { get; }

        public IEnumerable<BaseReadingSetViewModel> LeftFreeFieldTests { get; }

        public double? LeftNIHL
        {
            get => leftNIHL;
            set => SetProperty(ref leftNIHL, value);
        }

        public IEnumerable<BaseReadingSetViewModel> LeftUclAidedTests { get; }

        public IEnumerable<BaseReadingSetViewModel> LeftUclTests { get; }

        public bool NonNormSrtVisible
        {
            get => nonNormSrtVisible;
            set => SetProperty(ref nonNormSrtVisible, value);
        }

        public bool NormMultiSrtVisible
        {
            get => normMultiSrtVisible;
            set => SetProperty(ref normMultiSrtVisible, value);
        }

        public bool NormSingleSrtVisible
        {
            get => normSingleSrtVisible;
            set => SetProperty(ref normSingleSrtVisible, value);
        }

        /// <summary>
        /// Not assigned anywhere in this class, so it stays null until something sets it.
        /// </summary>
        public string PageNumber
        {
            get => pageNumber;
            set => SetProperty(ref pageNumber, value);
        }

        /// <summary>
        /// PHL, PTA and NIHL are computed once in the constructor and do not update when selection
        /// changes, unlike the live reading-set queries.
        /// </summary>
        public double? PHL
        {
            get => phl;
            set => SetProperty(ref phl, value);
        }

        public bool PHLVisible
        {
            get => phlVisible;
            set => SetProperty(ref phlVisible, value);
        }

        public double? PTALeft
        {
            get => ptaLeft;
            set => SetProperty(ref ptaLeft, value);
        }

        public double? PTARight
        {
            get => ptaRight;
            set => SetProperty(ref ptaRight, value);
        }

        public IEnumerable<BaseReadingSetViewModel> RightAirAidedTests { get; }

        public IEnumerable<BaseReadingSetViewModel> RightAirTests { get; }

        public IEnumerable<BaseReadingSetViewModel> RightBoneTests { get; }

        public IEnumerable<BaseReadingSetViewModel> RightFreeFieldAidedTests { get; }

        public IEnumerable<BaseReadingSetViewModel> RightFreeFieldTests { get; }

        public double? RightNIHL
        {
            get => rightNIHL;
            set => SetProperty(ref rightNIHL, value);
        }

        public IEnumerable<BaseReadingSetViewModel> RightUclAidedTests { get; }

        public IEnumerable<BaseReadingSetViewModel> RightUclTests { get; }

        public bool SpeechBananaVisible { get; }

        public IEnumerable<SpeechReadingSetViewModel> SpeechTest { get; }

        public double? SRTLeft
        {
            get => srtLeft;
            set => SetProperty(ref srtLeft, value);
        }

        public double? SRTMonoLeft
        {
            get => srtMonoLeft;
            set => SetProperty(ref srtMonoLeft, value);
        }

        public double? SRTMonoRight
        {
            get => srtMonoRight;
            set => SetProperty(ref srtMonoRight, value);
        }

        public double? SRTMultiLeft
        {
            get => srtMultiLeft;
            set => SetProperty(ref srtMultiLeft, value);
        }

        public double? SRTMultiRight
        {
            get => srtMultiRight;
            set => SetProperty(ref srtMultiRight, value);
        }

        public double? SRTRight
        {
            get => srtRight;
            set => SetProperty(ref srtRight, value);
        }

        public IEnumerable<BaseReadingSetViewModel> Tests { get; }

        /// <summary>
        /// Setting a new value raises change notification but does not rebuild anything: the
        /// filtered queries were built on the VisibleReadingSets collection of the instance passed
        /// to the constructor.
        /// </summary>
        public ToneResultViewModel ToneResultVM
        {
            get => toneResultVM;
            set => SetProperty(ref toneResultVM, value);
        }

        /// <summary>
        /// Fills either the non-norm SRT pair or the single- and multi-syllabic pairs, never both.
        /// If any ear has only speech sets without syllabication, all norm-based SRT values are
        /// skipped for both ears.
        /// </summary>
        private void CalculateSrt(SettingsService settingsService, SrtProvider srtProvider)
        {
            Tuple<Syllabication, NormTypes> lastNorm = null;
            // The mono values and both norm visibility flags are reset before the gate, so they
            // end up null and false whenever the non-norm path is taken.
            srtMonoLeft = null; srtMonoRight = null;
            NormSingleSrtVisible = false;
            NormMultiSrtVisible = false;
            // True when at least one ear qualified for a non-norm SRT; see
            // CheckSrtWithoutNormCurves.
            if (!CheckSrtWithoutNormCurves(srtProvider))
            {
                if (settingsService.PrintoutSingleSyllabicNormsVisible)
                {
                    // lastNorm?.Item1 is either Syllabication.Single or null. For example, if
                    // PresentedNorms holds only (Multi, PhoneNorm), GetSrt receives (Left, Single,
                    // null, PhoneNorm).
                    lastNorm = settingsService.PresentedNorms.FirstOrDefault(i => i.Item1.Equals(Syllabication.Single)
                                                                               && i.Item2.Equals(NormTypes.PhoneNorm));

                    srtMonoLeft = srtProvider.GetSrt(Domain.Ear.Left, Syllabication.Single, lastNorm?.Item1, NormTypes.PhoneNorm);
                    srtMonoRight = srtProvider.GetSrt(Domain.Ear.Right, Syllabication.Single, lastNorm?.Item1, NormTypes.PhoneNorm);
                    // Set whenever the setting is on, even if GetSrt returned null for both ears.
                    NormSingleSrtVisible = true;
                }

                // The multi values are reset only on this path; when the non-norm path is taken
                // they keep their earlier values, which are null on the constructor's call.
                srtMultiLeft = null; srtMultiRight = null;
                if (settingsService.PrintoutMultiSyllabicNormsVisible)
                {
                    // Reuses lastNorm, overwriting the single-syllabic match, so only the multi
                    // lookup affects the calls below.
                    lastNorm = settingsService.PresentedNorms.FirstOrDefault(i => i.Item1.Equals(Syllabication.Multi)
                                                                               && i.Item2.Equals(NormTypes.PhoneNorm));

                    srtMultiLeft = srtProvider.GetSrt(Domain.Ear.Left, Syllabication.Multi, lastNorm?.Item1, NormTypes.PhoneNorm);
                    srtMultiRight = srtProvider.GetSrt(Domain.Ear.Right, Syllabication.Multi, lastNorm?.Item1, NormTypes.PhoneNorm);
                    NormMultiSrtVisible = true;
                }
            }
        }

        /// <summary>
        /// Works out the SRT for each ear whose speech sets have no syllabication, and returns
        /// whether either ear did so. It resets SRTLeft and SRTRight to null first.
        /// </summary>
        private bool CheckSrtWithoutNormCurves(SrtProvider srtProvider)
        {
            bool hasSrtWithoutNormCurves = false;

            SRTLeft = null;
            SRTRight = null;

            // The Any check is needed because All returns true on an empty sequence; without it,
            // an ear with no speech sets would qualify. For example, two left sets both without
            // syllabication qualify, but one without and one with Single does not.
            if (SpeechTest.Where(x => x.Ear == Domain.Ear.Left).Any() &&
                SpeechTest.Where(x => x.Ear == Domain.Ear.Left).All(x => x.Syllabication == null))
            {
                SRTLeft = srtProvider.GetSrt(Domain.Ear.Left, null, null, null);
                // Only ever set to true here; nothing in this class sets it back to false.
                NonNormSrtVisible = true;
                hasSrtWithoutNormCurves = true;
            }

            if (SpeechTest.Where(x => x.Ear == Domain.Ear.Right).Any() &&
                SpeechTest.Where(x => x.Ear == Domain.Ear.Right).All(x => x.Syllabication == null))
            {
                SRTRight = srtProvider.GetSrt(Domain.Ear.Right, null, null, null);
                NonNormSrtVisible = true;
                hasSrtWithoutNormCurves = true;
            }

            // The result is true if either ear qualified, even when the other ear has norm-based
            // speech sets.
            return hasSrtWithoutNormCurves;
        }

        /// <summary>
        /// Rebuilds NormCurves from the factory according to the two printout settings. It may add
        /// both groups, one group or neither.
        /// </summary>
        private void LoadNormCurves()
        {
            // Clearing first keeps repeated calls from duplicating curves in the shared
            // collection.
            NormCurves.Clear();
            if (settings.PrintoutSingleSyllabicNormsVisible)
            {
                // Single-syllabic curves are appended before multi-syllabic ones, so when both
                // settings are on the collection holds that order.
                NormCurves.AddRange(normCurvesServiceFactory.CreateNormCurves(Syllabication.Single, NormTypes.PhoneNorm));
            }
            if (settings.PrintoutMultiSyllabicNormsVisible)
            {
                NormCurves.AddRange(normCurvesServiceFactory.CreateNormCurves(Syllabication.Multi, NormTypes.PhoneNorm));
            }
        }
    }
}
