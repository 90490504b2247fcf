/*
 * Maps each ear to a fixed brush for drawing its readings; the three brushes are created once per
 * instance, and the same objects come back on every call.
 */
using System.Windows.Media;
using ObdeVex.Domain;

namespace ObdeVex.Common.AudiometryChart.Model
{
    public class BasicTestColorProvider : ITestColorProvider
    {
        private readonly Brush ampliBinauralColor = new SolidColorBrush(Color.FromRgb(0, 0, 0));

        private readonly Brush ampliLeftEarColor = new SolidColorBrush(Color.FromRgb(54, 65, 180));

        private readonly Brush ampliRightEarColor = new SolidColorBrush(Color.FromRgb(233, 79, 55));
        
        public Brush GetMainBrush(Ear ear)
        {
            switch (ear)
            {
                case Ear.Left: return ampliLeftEarColor;
                case Ear.Right: return ampliRightEarColor;
                case Ear.Binaural: return ampliBinauralColor;
                // Any other ear value, such as None, falls back to the shared black brush rather
                // than one of the instance brushes.
                default: return Brushes.Black;
            }
        }
    }
}
