/*
 * Holds one ear's tone thresholds as an observable collection of ToneReadingViewModel items and
 * exposes eleven frequencies, 125 to 8000 Hz, as nullable decibel properties. Every Freq setter
 * goes through SetToneReading. That method checks the value against the per-frequency maximum kept
 * in ThresholdsInRange and rejects values outside -10 to 120. It then adds, updates or removes a
 * reading and invokes readingChangedCallback. The collection handler hooks each added reading, so
 * any change on it raises the matching Freq property and rechecks that frequency. Subclasses
 * supply CreateReading, and IsSelected and IsChecked push a Priority value to every reading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.ReadingTypesTranslations;
using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    public abstract class BaseReadingSetViewModel : BindableBase
    {
        /// <summary>
        /// SetToneReading calls this with the set's current AidedType when a frequency has no
        /// reading yet; the result is added to ToneReadings and gets the set's Brush in the
        /// collection handler.
        /// </summary>
        public abstract ToneReadingViewModel CreateReading(uint freq, double? db, AidedType aidedType = AidedType.Unaided);
        /// <summary>
        /// Supplies the conduction type, no-response and masked flags applied on edits; only the
        /// editable constructor assigns it, and updating an existing reading reads it directly.
        /// </summary>
        protected ReadingTypeHolder ReadingTypeHolder;

        public abstract ToneReadingViewModel CreateReading(uint freq, double? db);

        private ObservableCollection<ToneReadingViewModel> toneReadings = new ObservableCollection<ToneReadingViewModel>();

        /// <summary>
        /// One update of an existing reading can invoke this up to three times: for decibels, for
        /// reading type and for masking.
        /// </summary>
        protected readonly Action<BaseReadingSetViewModel> readingChangedCallback;

        /// <summary>
        /// Read-only constructor: it does not attach the collection handler, so readings added
        /// later get neither the set's Brush nor Freq notifications.
        /// </summary>
        public BaseReadingSetViewModel(
            ReadingSet readingSet,
            ITestColorProvider testColorProvider)
        {
            this.ReadingSet = readingSet;
            this.Ear = readingSet.Ear;
            this.Brush = testColorProvider.GetMainBrush(this.Ear);
            this.ConductionType = readingSet.ConductionType;
            this.IsReadOnly = true;
            this.ThresholdsInRange = new ThresholdsInRangeViewModel();
        }

        /// <summary>
        /// Editable constructor: attaches the collection handler that every later Add relies on for
        /// brush, notifications and range checks.
        /// </summary>
        public BaseReadingSetViewModel(
            ReadingSet readingSet,
            ReadingTypeHolder readingTypeHolder,
            ITestColorProvider testColorProvider,
            Action<BaseReadingSetViewModel> readingChangedCallback)
            : this(readingSet, testColorProvider)
        {
            this.ReadingTypeHolder = readingTypeHolder;
            this.readingChangedCallback = readingChangedCallback;
            this.ToneReadings.CollectionChanged += this.ToneReadings_CollectionChanged;
            this.IsReadOnly = false;
        }

        public AidedType AidedType
        {
            get { return this.aidedType; }
            set
            {
                this.SetProperty(ref this.aidedType, value);
            }
        }

        public Brush Brush
        {
            get { return this.brush; }
            set
            {
                if (this.SetProperty(ref this.brush, value))
                {
                    foreach (var tr in this.ToneReadings)
                    {
                        tr.Brush = value;
                    }
                }
            }
        }

        public ConductionType ConductionType { get; internal set; }

        public Ear Ear { get; }

        /// <summary>
        /// Each FreqN property must keep the name Freq plus its frequency, because
        /// ToneReadingVM_PropertyChanged raises change notifications by building that string.
        /// </summary>
        public double? Freq1000
        {
            get => this.GetToneReading(1000);
            set => this.SetToneReading(1000, value);
        }

        public double? Freq125
        {
            get => this.GetToneReading(125);
            set => this.SetToneReading(125, value);
        }

        public double? Freq1500
        {
            get => this.GetToneReading(1500);
            set => this.SetToneReading(1500, value);
        }

        public double? Freq2000
        {
            get => this.GetToneReading(2000);
            set => this.SetToneReading(2000, value);
        }

        public double? Freq250
        {
            get => this.GetToneReading(250);
            set => this.SetToneReading(250, value);
        }

        public double? Freq3000
        {
            get => this.GetToneReading(3000);
            set => this.SetToneReading(3000, value);
        }

        public double? Freq4000
        {
            get => this.GetToneReading(4000);
            set => this.SetToneReading(4000, value);
        }

        public double? Freq500
        {
            get => this.GetToneReading(500);
            set => this.SetToneReading(500, value);
        }

        public double? Freq6000
        {
            get => this.GetToneReading(6000);
            set => this.SetToneReading(6000, value);
        }

        public double? Freq750
        {
            get => this.GetToneReading(750);
            set => this.SetToneReading(750, value);
        }

        public double? Freq8000
        {
            get => this.GetToneReading(8000);
            set => this.SetToneReading(8000, value);
        }

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                // Checking while not selected drops every reading's Priority to int.MaxValue; a
                // selected set keeps its 0.
                if (this.SetProperty(ref this.isChecked, value) && !this.IsSelected)
                {
                    foreach (var tr in this.ToneReadings)
                    {
                        tr.Priority = int.MaxValue;
                    }
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }

            set
            {
                this.SetProperty(ref this.isReadOnly, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                // Selecting sets Priority 0 on each reading present and deselecting sets
                // int.MaxValue; readings added later are not updated.
                if (this.SetProperty(ref this.isSelected, value))
                {
                    var target = int.MaxValue;
                    if (value)
                    {
                        target = 0;
                    }
                    else
                    {
                        target = int.MaxValue;
                    }

                    foreach (var tr in this.ToneReadings)
                    {
                        tr.Priority = target;
                    }
                }
            }
        }

        public ReadingSet ReadingSet { get; }

        public ThresholdsInRangeViewModel ThresholdsInRange
        {
            get { return this.thresholdsInRangeViewModel; }
            set
            {
                this.SetProperty(ref this.thresholdsInRangeViewModel, value);
            }
        }

        public ObservableCollection<ToneReadingViewModel> ToneReadings
        {
            get { return this.toneReadings; }
            set
            {
                this.SetProperty(ref this.toneReadings, value);
            }
        }

        public void SetHeadphonesRanges(Dictionary<uint, double> range)
        {
            //Set the range
            ThresholdsInRange.SetRange(range);

            // Rechecks all stored values against the new maxima: a stored 95 at 1000 Hz with a new
            // maximum of 90 sets IsValue1000Correct false, while frequencies missing from the
            // dictionary or without a reading become true.
            CheckHeadphonesRange();
        }

        protected virtual void ToneReadingPropChanged(uint changedReadingFrequecny)
        {
            // Takes the first reading at the frequency whatever its masking rule; with no reading
            // the result is null and nothing is checked, so a removed frequency keeps its last
            // flag.
            double? value = toneReadings.Where(x => x.Frequency == changedReadingFrequecny).Select(x => x.Decibels).FirstOrDefault();
            
            // The self-comparison is false for NaN, so a NaN decibel value leaves the flag
            // untouched.
            if (value.HasValue && ((double) value == value))
            {
                //Sets true if in range, false if out of range
                thresholdsInRangeViewModel.CheckSpecificFreq(changedReadingFrequecny, value);
            } 
        }

        private void CheckHeadphonesRange()
        {
            ThresholdsInRange.CheckSpecificFreq(125, Freq125);
            ThresholdsInRange.CheckSpecificFreq(250, Freq250);
            ThresholdsInRange.CheckSpecificFreq(500, Freq500);
            ThresholdsInRange.CheckSpecificFreq(750, Freq750);
            ThresholdsInRange.CheckSpecificFreq(1000, Freq1000);
            ThresholdsInRange.CheckSpecificFreq(1500, Freq1500);
            ThresholdsInRange.CheckSpecificFreq(2000, Freq2000);
            ThresholdsInRange.CheckSpecificFreq(3000, Freq3000);
            ThresholdsInRange.CheckSpecificFreq(4000, Freq4000);
            ThresholdsInRange.CheckSpecificFreq(6000, Freq6000);
            ThresholdsInRange.CheckSpecificFreq(8000, Freq8000);
        }

        private double? GetToneReading(uint freq)
        {

            // Readings whose BsaMaskingRuleType is NA stay in the collection, but the Freq
            // property reports null for them.
            if (ToneReadings.Any(t => t.Frequency == freq && t.BsaMaskingRuleType != BsaMaskingRuleType.NA))
            {
                return ToneReadings.First(t => t.Frequency == freq && t.BsaMaskingRuleType != BsaMaskingRuleType.NA).Decibels;
            }

            return null;
        }

        private void SetMaskedValueWhenMaskedIsChosen(ToneReadingViewModel target)
        {
           if(target is MaskableToneReadingViewModel maskableTone)
            {
                maskableTone.Masked = ReadingTypeHolder != null && ReadingTypeHolder.Masked;
            }
        }

        /// <summary>
        /// The headphone maximum is checked before the -10 to 120 range. With a 100 dB maximum at
        /// 1000 Hz, setting 130 is refused silently and the stored value kept; with no maximum for
        /// that frequency, the same 130 throws.
        /// </summary>
        private void SetToneReading(uint freq, double? value)
        {
            // A value above the headphone maximum is rejected. The currently stored value is
            // checked, which updates the validity flag, and re-applied only if it passes.
            if (!thresholdsInRangeViewModel.CheckSpecificFreq(freq, value))
            {                
                //Return the saved value
                var saved = GetToneReading(freq);
                if (thresholdsInRangeViewModel.CheckSpecificFreq(freq, saved))
                {
                    // The recursive call passes the headphone check and finds the decibels
                    // unchanged, so it only re-syncs reading type and masking.
                    SetToneReading(freq, saved);
                }
                return;
            }

            // Between is called with -10, 120 and true; a failing value throws to the caller.
            if (value.HasValue && !value.Value.Between(-10, 120, true))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            if (this.ToneReadings.Any(t => t.Frequency == freq))
            {
                if (!value.HasValue)
                {
                    // Clearing a frequency removes only the first reading found there; the Remove
                    // runs the collection handler, which unhooks it and raises its Freq property.
                    var toRemove = this.ToneReadings.FirstOrDefault(t => t.Frequency == freq);

                    this.ToneReadings.Remove(toRemove);

                    this.readingChangedCallback?.Invoke(this);

                    return;
                }

                var target = this.ToneReadings.First(t => t.Frequency == freq);

                if (target.Decibels != value)
                {
                    // Masked is copied from the holder before Decibels changes, so anything
                    // reacting to the decibel change already sees the holder's masking.
                    SetMaskedValueWhenMaskedIsChosen(target);

                    target.Decibels = value;
                    this.readingChangedCallback?.Invoke(this);
                }

                // The type comes from the holder's conduction type and no-response flag, not from
                // the value, and is re-evaluated on every accepted write, even when the decibels
                // did not change.
                var type = ToneReadingTypeResolver.Resolve(
                    new ReadingType(
                        this.ReadingTypeHolder.ConductionType,
                        this.ReadingTypeHolder.NoResponse));

                if (type != target.SpeechReadingType)
                {
                    target.SpeechReadingType = type;
                    this.readingChangedCallback?.Invoke(this);
                }

                if (target is MaskableToneReadingViewModel maskedReading && maskedReading.Masked != this.ReadingTypeHolder.Masked)
                {
                    maskedReading.Masked = this.ReadingTypeHolder.Masked;
                    this.readingChangedCallback?.Invoke(this);
                }
            }
            else
            {
                if (value.HasValue)
                {
                    // Adding runs ToneReadings_CollectionChanged synchronously, so the new reading
                    // is hooked and its Freq property raised before the callback runs.
                    this.ToneReadings.Add(CreateReading(freq, value, this.AidedType));
                    this.readingChangedCallback?.Invoke(this);
                }
            }
        }

        private void ToneReadings_CollectionChanged(
            object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset leave handlers and brushes
            // as they were.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (ToneReadingViewModel item in e.NewItems)
                {
                    item.PropertyChanged += this.ToneReadingVM_PropertyChanged;
                    item.Brush = this.Brush;

                    // Calling the handler directly raises the new frequency's Freq property and
                    // range check at once; the handler does not read the property name passed.
                    this.ToneReadingVM_PropertyChanged(
                        item,
                        new System.ComponentModel.PropertyChangedEventArgs(nameof(ToneReadingViewModel.Frequency)));
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (ToneReadingViewModel item in e.OldItems)
                {
                    item.PropertyChanged -= this.ToneReadingVM_PropertyChanged;

                    // The removed item still reports its frequency, so its Freq property is raised
                    // and now reads the next non-NA reading there, or null.
                    this.ToneReadingVM_PropertyChanged(
                        item,
                        new System.ComponentModel.PropertyChangedEventArgs("Freq" + item.Frequency));
                }
            }
        }

        private void ToneReadingVM_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Whatever property changed, the whole frequency is re-announced and rechecked.
            var readingsVM = (ToneReadingViewModel)sender;
            var freq = readingsVM.Frequency;

            var propName = $"Freq{freq}";

            this.RaisePropertyChanged(propName);
            this.ToneReadingPropChanged(freq);
        }
        private AidedType aidedType;

        private Brush brush;

        private bool isChecked;

        private bool isReadOnly;

        private bool isSelected;

        private ThresholdsInRangeViewModel thresholdsInRangeViewModel;
    }
}
