/*
 * Holds the settings for drawing a chart trace line as plain public fields; being a struct, each
 * assignment copies it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
    public struct TraceStyle
    {
        public Effect Effect;
        public bool LineVisible;
        public Brush StrokeBrush;
        public double[] StrokeDashArray;
        public double StrokeThickness;
        public bool IsStrokeThicknessAbsolute;
    }
}
