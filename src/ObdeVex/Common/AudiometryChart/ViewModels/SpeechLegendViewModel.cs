/*
 * Places a legend point for a speech reading set. The point follows the set's lowest-decibel
 * reading, copying its level and score along with the set's syllabication and ear. The set's
 * PropertyChanged keeps Brush in step. Collection changes re-pick the lowest reading. Property
 * changes on that reading refresh the copied values. CanvasSizeChanged derives Margin from the
 * canvas size.
 */
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using Prism.Mvvm;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    public class SpeechLegendViewModel : BindableBase
    {
        public SpeechLegendViewModel(SpeechReadingSetViewModel source)
        {
            this.speechReadingSetVM = source;

            this.Brush = source.Brush;

            this.speechReadingSetVM.PropertyChanged += this.SpeechReadingSetVM_PropertyChanged;
            this.speechReadingSetVM.SpeechReadings.CollectionChanged += this.SpeechReadings_CollectionChanged;
            this.UpdateLocation();
        }

        private void SpeechReadingSetVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Brush is mirrored; Ear and Syllabication changes on the set wait for the next
            // UpdatePosition.
            if (e.PropertyName == nameof(SpeechReadingSetViewModel.Brush))
            {
                var readingSetVM = sender as SpeechReadingSetViewModel;

                if (readingSetVM != null)
                {
                    this.Brush = readingSetVM.Brush;
                }
            }
        }

        public Ear Ear
        {
            get { return this.ear; }
            set
            {
                this.SetProperty(ref this.ear, value);
            }
        }

        public double? Level
        {
            get { return this.level; }
            set
            {
                this.SetProperty(ref this.level, value);
            }
        }

        public double Margin
        {
            get { return this.margin; }
            set
            {
                this.SetProperty(ref this.margin, value);
            }
        }

        public double Percentage
        {
            get { return this.percentage; }
            set
            {
                this.SetProperty(ref this.percentage, value);
            }
        }

        public bool PointAvailable
        {
            get { return this.pointAvailable; }
            private set
            {
                this.SetProperty(ref this.pointAvailable, value);
            }
        }

        public Syllabication? Syllabication
        {
            get { return this.syllabication; }
            set
            {
                this.SetProperty(ref this.syllabication, value);
            }
        }

        public void CanvasSizeChanged(double width, double height)
        {
            // A tenth of the shorter side, clamped to 20..50, then halved, so Margin stays within
            // 10..25. For example, 300 by 600 gives 30 and a Margin of 15, while 150 by 400 gives
            // 15, which is raised to 20 for a Margin of 10.
            var margin = Math.Min(width, height) / 10;

            if (margin < 20)
            {
                margin = 20;
            }

            else if (margin > 50)
            {
                margin = 50;
            }

            this.Margin = margin / 2;
        }

        public Brush Brush
        {
            get { return this.brush; }
            set
            {
                this.SetProperty(ref this.brush, value);
            }
        }

        /// <summary>
        /// Any property change on the tracked reading refreshes the copied values but does not
        /// re-pick the lowest; that only happens on a collection change.
        /// </summary>
        private void LowestPropChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdatePosition((SpeechReadingViewModel)sender);
        }

        private void SpeechReadings_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            this.UpdateLocation();
        }

        private void UpdateLocation()
        {
            if (this.speechReadingSetVM.SpeechReadings != null &&
                this.speechReadingSetVM.SpeechReadings.Any())
            {
                // Keeps the reading with the smallest Decibels, counting null as double.MaxValue.
                // The strict comparison keeps the earlier item on ties, so readings at 40, null
                // and 30 pick 30, and all-null readings pick the first.
                var first = this.speechReadingSetVM.SpeechReadings
                    .Aggregate((curMin, x) =>
                        (curMin == null || (x.Decibels ?? double.MaxValue) < (curMin.Decibels ?? double.MaxValue))
                        ? x
                        : curMin);

                // The handler moves from the old lowest reading to the new one, so only one
                // reading drives updates.
                if (this.currentLow != null)
                {
                    this.currentLow.PropertyChanged -= this.LowestPropChanged;
                }

                this.currentLow = first;

                if (this.currentLow != null)
                {
                    this.currentLow.PropertyChanged += this.LowestPropChanged;
                }

                this.UpdatePosition(this.currentLow);
                this.PointAvailable = this.currentLow != null;

                return;
            }

            // An empty collection only clears PointAvailable; Level and the other copied values
            // keep their last contents.
            this.PointAvailable = false;
        }

        /// <summary>
        /// Ear and Syllabication come from the set rather than from the reading.
        /// </summary>
        private void UpdatePosition(SpeechReadingViewModel first)
        {
            this.Level = first.Decibels;
            this.Percentage = first.Percentage;
            this.Syllabication = this.speechReadingSetVM.Syllabication;
            this.Ear = this.speechReadingSetVM.Ear;
        }



        private SpeechReadingViewModel currentLow;

        private Ear ear;

        private double? level;

        private double margin;

        private double percentage;

        private bool pointAvailable;

        private SpeechReadingSetViewModel speechReadingSetVM;

        private Syllabication? syllabication;
        private Brush brush;
    }
}
