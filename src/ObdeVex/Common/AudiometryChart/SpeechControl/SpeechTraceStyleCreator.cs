/*
 * Chooses how the segment between two speech readings on the chart is drawn. Both points are cast
 * to speech reading view models, and their reading types are translated into a conduction type and
 * a no-response flag. A solid line in the start reading's brush is returned only for two Bone
 * readings or two Phones readings that both have a response. Every other pair gets one shared
 * style with the line hidden.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Effects;
using ObdeVex.Common.AudiometryChart.Controls.Traces;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.ReadingTypesTranslations;

namespace ObdeVex.Common.AudiometryChart.SpeechControl
{
    public class SpeechTraceStyleCreator : ITraceStyleCreator
    {
        /// <summary>
        /// A single instance is returned for every hidden segment, so changing it would affect all
        /// of them.
        /// </summary>
        private TraceStyle NoLineStyle = new TraceStyle {LineVisible = false};
        private Effect traceEffect;

        public SpeechTraceStyleCreator(Effect traceEffect)
        {
            this.traceEffect = traceEffect;
        }

        public TraceStyle CreateTraceStyle(INotifyPropertyChanged startPoint, INotifyPropertyChanged endPoint)
        {
            // The casts throw InvalidCastException for any other point type, so this creator must
            // only be given speech reading view models.
            var start = (SpeechReadingViewModel) startPoint;
            var end = (SpeechReadingViewModel) endPoint;

            var startConductionType = ConductionTypeResolver.ResolveForSpeech(start.SpeechReadingType);
            var endConductionType = ConductionTypeResolver.ResolveForSpeech(end.SpeechReadingType);

            var startHasNoResponse = NoResponseResolver.Resolve(start.SpeechReadingType);
            var endHasNoResponse = NoResponseResolver.Resolve(end.SpeechReadingType);

            // No-response is checked first, so a no-response point is never joined even when the
            // conduction types match.
            if (startHasNoResponse || endHasNoResponse)
            {
                return NoLineStyle;
            }

            // The segment takes the start point's brush, so its colour follows the reading it
            // begins at.
            var traceColor = start.Brush;

            // Only two readings of the same conduction type are joined, and only when that type is
            // Bone or Phones; every other pairing gets no line.
            if (startConductionType == endConductionType)
            {
                if (startConductionType == ConductionType.Bone || startConductionType == ConductionType.Phones)
                {
                    return Line(traceColor);
                }
            }

            return NoLineStyle;
        }

        private TraceStyle DottedLine(Brush brush)
        {
            return new TraceStyle
            {
                Effect = traceEffect,
                LineVisible = true,
                StrokeBrush = brush,
                StrokeDashArray = new double[] {2, 2},
                StrokeThickness = 2
            };
        }

        /// <summary>
        /// A new style is built on each call, with a stroke of 2 and the same Effect instance that
        /// was passed to the constructor.
        /// </summary>
        private TraceStyle Line(Brush brush)
        {
            return new TraceStyle
            {
                Effect = traceEffect,
                LineVisible = true,
                StrokeBrush = brush,
                StrokeThickness = 2
            };
        }
    }
}
