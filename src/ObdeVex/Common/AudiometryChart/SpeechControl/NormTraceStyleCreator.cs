/*
 * Hands out one fixed trace style for norm curves. The constructor builds a visible line of
 * thickness 2 from the given effect and brush, and CreateTraceStyle returns it.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Effects;
using ObdeVex.Common.AudiometryChart.Controls.Traces;

namespace ObdeVex.Common.AudiometryChart.SpeechControl
{
	internal class NormTraceStyleCreator: ITraceStyleCreator
	{
		private TraceStyle returnedTraceStyle;

		public NormTraceStyleCreator(Effect traceEffect, Brush brush)
		{
			returnedTraceStyle = new TraceStyle
			{
				Effect = traceEffect,
				StrokeBrush = brush,
				LineVisible = true,
				StrokeThickness = 2
			};
		}

		/// <inheritdoc />
		public TraceStyle CreateTraceStyle(INotifyPropertyChanged startPoint, INotifyPropertyChanged endPoint)
		{
			// Both points are ignored, so every call returns the same instance built in the
			// constructor.
			return returnedTraceStyle;
		}
	}
}
