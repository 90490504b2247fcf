using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    /// <summary>
    /// A labelled tick on the speech chart's discrimination line, at a level in dB.
    /// </summary>
    public class AdditionalTickViewModel : BindableBase
    {
        private double position;

        private string text;

        /// <summary>
        /// The level in dB the tick stands at.
        /// </summary>
        public double Position
        {
            get => position;
            set => SetProperty(ref position, value);
        }

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }
    }
}
