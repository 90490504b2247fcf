/*
 * Keeps a table of PTA, NIHL, PHL and SRT values per ear in step with the current left and right
 * tone reading sets and the saved settings. The locator's change events swap in new reading-set
 * view models. Property changes on either set, settings saves and SRT invalidations all funnel
 * into CaclulateIndicators; the settings and SRT paths run UpdateSrt first. UpdateSrt prefers
 * thresholds from speech sets without syllabication and falls back to per-norm single- and
 * multi-syllabic values only when no ear has such sets. Visibility flags copied from
 * SettingsService let the view show or hide each block.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Events;
using Prism.Mvvm;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Audiometer.Events;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.Tools;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Domain;

namespace ObdeVex.Modules.Audiometer.ViewModels
{
    public class IndicatorsTableViewModel : BindableBase
    {
        private readonly NIHLCalculator nihlCalculator;
        private readonly PhlCalculator phlCalculator;
        private readonly ReadingSetViewModelLocator readingSetViewModelLocator;
        private readonly SettingsService settingsService;
        private readonly SrtProvider srtProvider;

        private AudiogramLayout audiogramLayout;
        private bool isHSEVisible;
        private short? leftHseCat;
        private short? rightHseCat;
        private bool? hseCat4;
        private bool? unilateralHearingLoss;
        private bool isNIHLVisible;
        private double? leftNIHL;
        private double? leftSrt;
        private double? leftSrtMono;
        private double? leftSrtMulti;
        private bool nonNormSrtVisible;
        private bool normMultiSrtVisible;
        private bool normSingleSrtVisible;
        private double? phl;
        private bool phlCalculationEnabled;
        private PtaCalculator ptaCalculator;
        private double? ptaLeft;
        private double? ptaRight;
        private MaskableToneReadingSetViewModel readingSetForLeftEarVm;
        private MaskableToneReadingSetViewModel readingSetForRightEarVm;
        private double? rightNIHL;
        private double? rightSrt;
        private double? rightSrtMono;
        private double? rightSrtMulti;

        /// <summary>
        /// The locator, settings service and event aggregator are null-checked, while srtProvider
        /// is subscribed to directly. UpdateSettings runs last because it reads settingsService,
        /// srtProvider and phlCalculator, which are all assigned above it.
        /// </summary>
        public IndicatorsTableViewModel(IEventAggregator eventAggregator, ReadingSetViewModelLocator readingSetViewModelLocator, PtaCalculator ptaCalculator, SettingsService settingsService, SrtProvider srtProvider, NIHLCalculator nihlCalculator)
        {
            this.readingSetViewModelLocator = readingSetViewModelLocator;
            if (readingSetViewModelLocator != null)
            {
                readingSetViewModelLocator.MainLeftToneReadingSetChanged += (sender, args) =>
                {
                    if (ReadingSetForLeftEarVM != null)
                    {
                        // Detaching from the outgoing set before replacing it stops an old reading
                        // set from still triggering recalculation of this table.
                        ReadingSetForLeftEarVM.PropertyChanged -= ReadingSetForLeftEarVM_PropertyChanged;
                    }
                    ReadingSetForLeftEarVM = readingSetViewModelLocator.MainLeftToneReadingSet;
                    // Recalculation runs before the new set is observed, so the indicators reflect
                    // the new set even if it never raises a change. A null set yields null PTA and
                    // NIHL for that ear and a null PHL.
                    CaclulateIndicators();
                    if (ReadingSetForLeftEarVM != null)
                    {
                        ReadingSetForLeftEarVM.PropertyChanged += ReadingSetForLeftEarVM_PropertyChanged;
                    }
                };
                // Right-ear counterpart of the left-ear handler above, with the same detach,
                // recalculate and attach order.
                readingSetViewModelLocator.MainRightToneReadingSetChanged += (sender, args) =>
                {
                    if (ReadingSetForRightEarVM != null)
                    {
                        ReadingSetForRightEarVM.PropertyChanged -= ReadingSetForRightEarVM_PropertyChanged;
                    }
                    ReadingSetForRightEarVM = readingSetViewModelLocator.MainRightToneReadingSet;
                    CaclulateIndicators();
                    if (ReadingSetForRightEarVM != null)
                    {
                        ReadingSetForRightEarVM.PropertyChanged += ReadingSetForRightEarVM_PropertyChanged;
                    }
                };
            }
            if (settingsService != null)
            {
                this.settingsService = settingsService;
                AudiogramLayout = settingsService.AudiogramLayout;
            }

            this.ptaCalculator = ptaCalculator;
            this.srtProvider = srtProvider;
            this.nihlCalculator = nihlCalculator;
            this.srtProvider.SrtInvalid += SrtChanged;
            phlCalculator = new PhlCalculator();
            UpdateSettings();

            if (eventAggregator != null)
            {
                // Each settings save re-reads the flags and recomputes SRT and all indicators.
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(UpdateSettings);
            }

            if (eventAggregator != null)
            {
                // A change in PTA frequencies recomputes only the PTA values, through CalculatePta
                // rather than the full pass.
                eventAggregator.GetEvent<PtaFrequenciesChanged>().Subscribe(CalculatePta);
            }
        }

        public AudiogramLayout AudiogramLayout
        {
            get => audiogramLayout;
            set => SetProperty(ref audiogramLayout, value);
        }

        public bool IsHSEVisible
        {
            get => isHSEVisible;
            set => SetProperty(ref isHSEVisible, value);
        }

        public short? LeftHseCat
        {
            get => leftHseCat;
            set
            {
                SetProperty(ref leftHseCat, value);
                // AnyHseCatPresent is derived from both categories, so each setter raises its
                // change notice too. This happens even when SetProperty found the value unchanged.
                RaisePropertyChanged(nameof(AnyHseCatPresent));
            }
        }

        public short? RightHseCat
        {
            get => rightHseCat;
            set
            {
                SetProperty(ref rightHseCat, value);
                RaisePropertyChanged(nameof(AnyHseCatPresent));
            }
        }

        public bool AnyHseCatPresent => LeftHseCat.HasValue || RightHseCat.HasValue;

        public bool? HseCat4
        {
            get => hseCat4;
            set => SetProperty(ref hseCat4, value);
        }

        public bool? UnilateralHearingLoss
        {
            get => unilateralHearingLoss;
            set => SetProperty(ref unilateralHearingLoss, value);
        }

        public bool IsNIHLVisible
        {
            get => isNIHLVisible;
            set => SetProperty(ref isNIHLVisible, value);
        }

        public double? LeftNIHL
        {
            get => leftNIHL;
            set => SetProperty(ref leftNIHL, value);
        }

        public double? LeftSrt
        {
            get => leftSrt;
            set => SetProperty(ref leftSrt, value);
        }

        public double? LeftSrtMono
        {
            get => leftSrtMono;
            set => SetProperty(ref leftSrtMono, value);
        }

        public double? LeftSrtMulti
        {
            get => leftSrtMulti;
            set => SetProperty(ref leftSrtMulti, value);
        }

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

        public double? PHL
        {
            get => phl;
            set => SetProperty(ref phl, value);
        }

        public bool PhlCalculationEnabled
        {
            get => phlCalculationEnabled;
            set => SetProperty(ref phlCalculationEnabled, value);
        }

        public double? PtaLeft
        {
            get => ptaLeft;
            set => SetProperty(ref ptaLeft, value);
        }

        public double? PtaRight
        {
            get => ptaRight;
            set => SetProperty(ref ptaRight, value);
        }

        public MaskableToneReadingSetViewModel ReadingSetForLeftEarVM
        {
            get => readingSetForLeftEarVm;
            set => SetProperty(ref readingSetForLeftEarVm, value);
        }

        public MaskableToneReadingSetViewModel ReadingSetForRightEarVM
        {
            get => readingSetForRightEarVm;
            set => SetProperty(ref readingSetForRightEarVm, value);
        }

        public double? RightNIHL
        {
            get => rightNIHL;
            set => SetProperty(ref rightNIHL, value);
        }

        public double? RightSrt
        {
            get => rightSrt;
            set => SetProperty(ref rightSrt, value);
        }

        public double? RightSrtMono
        {
            get => rightSrtMono;
            set => SetProperty(ref rightSrtMono, value);
        }

        public double? RightSrtMulti
        {
            get => rightSrtMulti;
            set => SetProperty(ref rightSrtMulti, value);
        }

        /// <summary>
        /// Unlike CaclulateIndicators, this updates nothing unless both ears have a reading set and
        /// a calculator exists, so earlier PTA values stay as they were when either ear is missing.
        /// </summary>
        public void CalculatePta()
        {
            if (ptaCalculator != null && readingSetForLeftEarVm != null && readingSetForRightEarVm != null)
            {
                PtaLeft = ptaCalculator.CalculatePTAIndicatorValue(readingSetForLeftEarVm.ToneReadings.ToList());
                PtaRight = ptaCalculator.CalculatePTAIndicatorValue(readingSetForRightEarVm.ToneReadings.ToList());
            }
        }

        /// <summary>
        /// Leaves every dependency null. CaclulateIndicators still runs on such an instance because
        /// it guards both calculators, and PhlCalculationEnabled defaults to false, which yields a
        /// null PHL.
        /// </summary>
        protected IndicatorsTableViewModel()
        {
        }

        /// <summary>
        /// Recomputes every tone-based indicator from the current sets. PTA and NIHL are computed
        /// per ear independently; PHL is computed only when it is enabled and both ears are
        /// present.
        /// </summary>
        private void CaclulateIndicators()
        {
            if (ptaCalculator != null)
            {
                PtaRight = readingSetForRightEarVm == null ? null : ptaCalculator.CalculatePTAIndicatorValue(readingSetForRightEarVm.ToneReadings.ToList());
                PtaLeft = readingSetForLeftEarVm == null ? null : ptaCalculator.CalculatePTAIndicatorValue(readingSetForLeftEarVm.ToneReadings.ToList());
            }

            if (nihlCalculator != null)
            {
                LeftNIHL = readingSetForLeftEarVm == null ? null : nihlCalculator.GetNIHLValue(readingSetForLeftEarVm.ToneReadings);
                RightNIHL = readingSetForRightEarVm == null ? null : nihlCalculator.GetNIHLValue(readingSetForRightEarVm.ToneReadings);
            }

            if (PhlCalculationEnabled && readingSetForRightEarVm != null && readingSetForLeftEarVm != null)
            {
                // The two view models are converted into model reading sets, right then left. A
                // null result clears PHL instead of keeping a stale value.
                var newSets = ModelGeneration.GetCurrentReadingSets(new List<BaseReadingSetViewModel>
                {
                    readingSetForRightEarVm,
                    readingSetForLeftEarVm
                });
                if (newSets != null)
                {
                    // Only air-conduction sets feed the PHL calculation, so bone-conduction
                    // readings in the same sets are ignored.
                    PHL = phlCalculator.CalculatePhl(newSets.Where(rs => rs.ConductionType == ConductionType.Air));
                }
                else
                {
                    PHL = null;
                }
            }
            else
            {
                PHL = null;
            }
        }

        /// <summary>
        /// Fills LeftSrt and RightSrt with the non-norm SRT for any ear whose speech sets all lack
        /// a syllabication, and reports whether at least one ear qualified. It resets both values
        /// to null first but never clears NonNormSrtVisible; UpdateSrt does that.
        /// </summary>
        private bool CheckSrtWithoutNormCurves()
        {
            var srtCalculated = false;

            LeftSrt = null;
            RightSrt = null;

            // The Any check matters because All is true on an empty sequence; without it an ear
            // with no speech sets would still get a non-norm SRT.
            if (readingSetViewModelLocator.LeftSpeechReadingSets.Any())
            {
                if (readingSetViewModelLocator.LeftSpeechReadingSets.All(x => x.Syllabication == null))
                {
                    LeftSrt = srtProvider.GetSrt(Ear.Left);
                    NonNormSrtVisible = true;
                    srtCalculated = true;
                }
            }

            if (readingSetViewModelLocator.RightSpeechReadingSets.Any())
            {
                if (readingSetViewModelLocator.RightSpeechReadingSets.All(x => x.Syllabication == null))
                {
                    RightSrt = srtProvider.GetSrt(Ear.Right);
                    NonNormSrtVisible = true;
                    srtCalculated = true;
                }
            }

            return srtCalculated;
        }

        private void ReadingSetForLeftEarVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CaclulateIndicators();
        }

        private void ReadingSetForRightEarVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CaclulateIndicators();
        }

        /// <summary>
        /// When the provider raises SrtInvalid, SRT is refreshed first and the rest of the table is
        /// recomputed after it.
        /// </summary>
        private void SrtChanged(object sender, System.EventArgs e)
        {
            UpdateSrt();
            CaclulateIndicators();
        }

        /// <summary>
        /// The display flags are copied before recomputing because CaclulateIndicators reads
        /// PhlCalculationEnabled to decide whether PHL is computed.
        /// </summary>
        private void UpdateSettings()
        {
            IsHSEVisible = settingsService.IsHSEVisible;
            PhlCalculationEnabled = settingsService.PhlCalculationEnabled;
            IsNIHLVisible = settingsService.IsNIHLVisible;
            AudiogramLayout = settingsService.AudiogramLayout;
            UpdateSrt();
            CaclulateIndicators();
        }

        /// <summary>
        /// Non-norm thresholds take precedence. If CheckSrtWithoutNormCurves found any ear with
        /// unsyllabicated speech sets, both norm panels stay hidden and the mono and multi values
        /// keep whatever they last held. Otherwise each enabled norm kind is recomputed for both
        /// ears and the non-norm panel is hidden.
        /// </summary>
        private void UpdateSrt()
        {
            NormSingleSrtVisible = false;
            NormMultiSrtVisible = false;

            if (!CheckSrtWithoutNormCurves())
            {
                LeftSrtMono = null;
                RightSrtMono = null;

                if (settingsService.SingleSyllabicNormsVisible)
                {
                    // Looks up the first presented norm that is single-syllabic with the phone
                    // norm type. When none matches, norm is null and the provider receives null as
                    // its third argument.
                    var norm = settingsService.PresentedNorms.FirstOrDefault(i =>
                        i.Item1 == Syllabication.Single &&
                        i.Item2 == ObdeVex.Common.AudiometryChart.Model.NormTypes.PhoneNorm);

                    LeftSrtMono = srtProvider.GetSrt(Ear.Left, Syllabication.Single, norm?.Item1, ObdeVex.Common.AudiometryChart.Model.NormTypes.PhoneNorm);
                    RightSrtMono = srtProvider.GetSrt(Ear.Right, Syllabication.Single, norm?.Item1, ObdeVex.Common.AudiometryChart.Model.NormTypes.PhoneNorm);
                    NormSingleSrtVisible = true;
                }

                LeftSrtMulti = null;
                RightSrtMulti = null;

                // Same lookup and calls as the single-syllabic block, with Syllabication.Multi.
                // The two blocks are independent, so both, one or neither norm panel can be
                // visible.
                if (settingsService.MultiSyllabicNormsVisible)
                {
                    var norm = settingsService.PresentedNorms.FirstOrDefault(i =>
                        i.Item1 == Syllabication.Multi &&
                        i.Item2 == ObdeVex.Common.AudiometryChart.Model.NormTypes.PhoneNorm);

                    LeftSrtMulti = srtProvider.GetSrt(Ear.Left, Syllabication.Multi, norm?.Item1, ObdeVex.Common.AudiometryChart.Model.NormTypes.PhoneNorm);
                    RightSrtMulti = srtProvider.GetSrt(Ear.Right, Syllabication.Multi, norm?.Item1, ObdeVex.Common.AudiometryChart.Model.NormTypes.PhoneNorm);
                    NormMultiSrtVisible = true;
                }

                NonNormSrtVisible = false;
            }
        }
    }
}
