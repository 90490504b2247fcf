using System.Collections.Generic;
using System.Linq;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Model.Audiometry;
using Prism.Mvvm;

namespace ObdeVex.Common.AudiometryChart.ViewModels
{
    /// <summary>
    /// A speech norm curve: the percentage of words understood at each level for normal hearing,
    /// for one norm type and one syllabication.
    /// </summary>
    public class NormCurveViewModel : BindableBase
    {
        public NormCurveViewModel(IEnumerable<NormPointViemModel> points, NormTypes normType, Syllabication syllabication)
        {
            // The points are copied, so later changes to the caller's sequence do not reach the curve.
            Points = new List<NormPointViemModel>(points);
            NormType = normType;
            Syllabication = syllabication;
        }

        public NormTypes NormType { get; }

        public IEnumerable<NormPointViemModel> Points { get; }

        public Syllabication Syllabication { get; }

        /// <summary>
        /// The level at which the curve reaches the percentage, taken on the straight line between
        /// the two neighbouring points (in level order) it lies between; null when the curve never
        /// reaches it. For 50 % this is the norm's speech reception threshold.
        /// </summary>
        public double? GetLevelAt(double percentage)
        {
            List<NormPointViemModel> ordered = Points.OrderBy(p => p.Level).ToList();
            for (int i = 0; i < ordered.Count; i++)
            {
                NormPointViemModel point = ordered[i];
                if (point.Percentage == percentage)
                {
                    return point.Level;
                }

                if (i + 1 < ordered.Count)
                {
                    NormPointViemModel next = ordered[i + 1];
                    if ((point.Percentage < percentage && percentage < next.Percentage) ||
                        (point.Percentage > percentage && percentage > next.Percentage))
                    {
                        return point.Level + (percentage - point.Percentage) * (next.Level - point.Level) / (next.Percentage - point.Percentage);
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// One point of a norm curve: a level in dB and the percentage understood there.
    /// </summary>
    public class NormPointViemModel : BindableBase
    {
        private double level;

        private double percentage;

        public double Level
        {
            get => level;
            set => SetProperty(ref level, value);
        }

        public double Percentage
        {
            get => percentage;
            set => SetProperty(ref percentage, value);
        }
    }
}
