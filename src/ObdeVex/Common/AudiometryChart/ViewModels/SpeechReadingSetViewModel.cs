/*
 * Builds view models for the speech readings of one ReadingSet and keeps them in step with the
 * set's Brush and selection state. SrtInvalid is raised on every collection change and whenever
 * any reading reports ReadingsValueChanged, so listeners can recompute whatever depends on those
 * readings. Readings are hooked and unhooked as they enter and leave the collection.
 */
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Extensions;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Media;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    public class SpeechReadingSetViewModel : BindableBase
    {
        public ObservableCollection<SpeechReadingViewModel> SpeechReadings { get; } =
            new ObservableCollection<SpeechReadingViewModel>();

        public SpeechReadingSetViewModel(ReadingSet readingSet, Brush brush)
        {
            this.Ear = readingSet.Ear;

            // Attached before the readings are added so each loaded reading gets its
            // ReadingsValueChanged hook; the SrtInvalid raised during construction has no
            // subscribers yet.
            this.SpeechReadings.CollectionChanged += this.SpeechReadings_CollectionChanged;
            this.ConductionType = readingSet.ConductionType;
            this.Syllabication = readingSet.Syllabication;
            this.AidedType = readingSet.AidedType;

            // Set before the readings are built, since each one receives this.Brush.
            this.Brush = brush;

            // Readings are loaded only when IsSpeechSet reports true, and only the SpeechReading
            // items among Readings; otherwise the collection starts empty.
            if (readingSet.IsSpeechSet())
            {
                foreach (var speechReading in readingSet.Readings.OfType<SpeechReading>())
                {
                    var singleSr = new SpeechReadingViewModel(speechReading, this.Ear, readingSet.AidedType, this.Brush);

                    this.SpeechReadings.Add(singleSr);
                }
            }
        }

        public event EventHandler SrtInvalid;

        public AidedType AidedType { get; private set; }

        public Brush Brush
        {
            get { return this.brush; }
            set
            {
                if (this.SetProperty(ref this.brush, value))
                {
                    foreach (var sr in this.SpeechReadings)
                    {
                        sr.Brush = value;
                    }
                }
            }
        }

        public ConductionType ConductionType { get; set; }

        public Ear Ear
        {
            get { return this.ear; }
            set
            {
                this.SetProperty(ref this.ear, value);
            }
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
                    foreach (var sr in this.SpeechReadings)
                    {
                        sr.Priority = int.MaxValue;
                    }
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                // Selecting sets 0 and deselecting sets int.MaxValue on each reading present;
                // readings added later are not updated.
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

                    foreach (var sr in this.SpeechReadings)
                    {
                        sr.Priority = target;
                    }
                }
            }
        }

        public Syllabication? Syllabication { get; set; }

        private void InvalidateSrt()
        {
            this.SrtInvalid?.Invoke(this, EventArgs.Empty);
        }

        private void SpeechReadings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove move the ReadingsValueChanged hook, and any action, Reset included,
            // still invalidates.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (SpeechReadingViewModel newItem in e.NewItems.Cast<SpeechReadingViewModel>())
                {
                    newItem.ReadingsValueChanged += this.SpeechReadingVM_PropertyChanged;
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (SpeechReadingViewModel oldItem in e.OldItems.Cast<SpeechReadingViewModel>())
                {
                    oldItem.ReadingsValueChanged -= this.SpeechReadingVM_PropertyChanged;
                }
            }

            this.InvalidateSrt();
        }

        private void SpeechReadingVM_PropertyChanged(object sender, EventArgs e)
        {
            this.InvalidateSrt();
        }
        private Brush brush;

        private Ear ear;

        private bool isChecked;
        private bool isSelected;
    }
}
