/*
 * Bindable speech recognition threshold point. Setting Level keeps HasLevel in step, DisplayLevel
 * is set on its own, and only code in this assembly can set PresentedSrt.
 */
using ObdeVex.Domain;
using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels.Speech
{
    public class SrtPointViewModel : BindableBase
    {
        private double? displayLevel;

        private bool hasLevel;

        private double? level;

        private Ear presentedSrt = Ear.None;


        public double? DisplayLevel
        {
            get => displayLevel;
            set => SetProperty(ref displayLevel, value);
        }

        public bool HasLevel
        {
            get => hasLevel;
            set => SetProperty(ref hasLevel, value);
        }

        public double? Level
        {
            get => level;
            set
            {
                // HasLevel is recalculated only when Level actually changes, for example to true
                // for 45 and to false for null.
                if (SetProperty(ref level, value))
                    HasLevel = value.HasValue;
            }
        }

        /// <summary>
        /// Percentage is 50 for the right ear and 52 for any other ear, including the default None.
        /// </summary>
        public double Percentage => PresentedSrt == Ear.Right ? 50 : 52;

        public Ear PresentedSrt
        {
            get => presentedSrt;
            internal set => SetProperty(ref presentedSrt, value);
        }
    }
}
