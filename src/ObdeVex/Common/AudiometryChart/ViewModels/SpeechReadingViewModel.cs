/*
 * Holds one speech reading for display: score percentage, intensity in decibels, masking, ear,
 * aided type, reading type and brush. Changes to Decibels, Masked and Percentage raise
 * ReadingsValueChanged, which SpeechReadingSetViewModel turns into SrtInvalid. Brush, Priority,
 * AidedType and SpeechReadingType only raise PropertyChanged.
 */
using ObdeVex.Model.Audiometry;
using Prism.Mvvm;
using System;
using System.Windows.Media;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    public class SpeechReadingViewModel : BindableBase
    {
        public SpeechReadingViewModel(
             SpeechReading speechReading,
            ObdeVex.Domain.Ear ear,
            AidedType aidedType,
            Brush brush)
        {
            // A null reading leaves every property at its default, including Ear, which can only
            // be assigned here.
            if (speechReading != null)
            {
                this.Percentage = speechReading.ScorePercent;
                this.Masked = speechReading.Masked;
                // Intensity is cast to double; the ReadingsValueChanged raised here has no
                // subscribers yet.
                this.Decibels = (double)speechReading.Intensity;
                this.Ear = ear;
                this.Brush = brush;
                this.SpeechReadingType = ((Reading)speechReading).ToneSpeechReadingType;
                this.AidedType = aidedType;
            }
        }

        public event EventHandler ReadingsValueChanged;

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
                this.SetProperty(ref this.brush, value);
            }
        }

        public double? Decibels
        {
            get { return this.decibels; }
            set
            {
                if (this.SetProperty(ref this.decibels, value))
                {
                    // Clearing Decibels to null raises PropertyChanged but not
                    // ReadingsValueChanged.
                    if (value.HasValue)
                    {
                        this.ReadingsValueChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        public ObdeVex.Domain.Ear Ear { get; }

        public bool Masked
        {
            get { return this.maked; }
            set
            {
                if (this.SetProperty(ref this.maked, value))
                {
                    this.ReadingsValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public double Percentage
        {
            get { return this.percentage; }
            set
            {
                if (this.SetProperty(ref this.percentage, value))
                {
                    this.ReadingsValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int Priority
        {
            get { return this.priority; }
            // Set by the owning set's IsSelected and IsChecked: 0 when the set is selected,
            // otherwise int.MaxValue.
            internal set
            {
                this.SetProperty(ref this.priority, value);
            }
        }

        public ToneSpeechReadingType SpeechReadingType
        {
            get { return this.speechReadingType; }
            set
            {
                this.SetProperty(ref this.speechReadingType, value);
            }
        }

        private AidedType aidedType;

        private Brush brush;

        private double? decibels;

        private bool maked;

        private double percentage;

        private int priority;

        private ToneSpeechReadingType speechReadingType;
    }
}
