/*
 * Describes how a point symbol is drawn. A null ImageSource means the point has no geometry, so
 * connecting lines are not shortened at that point.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
    public struct PointStyle
    {
        public System.Windows.Media.Effects.Effect Effect;
        public PathGeometry ImageSource;
        public Rect OriginalBounds { get; set; }
        public System.Windows.Media.Brush FillBrush;
    }
}
