using System;
using System.Windows;

namespace ObdeVex.Common.AudiometryChart
{
    /// <summary>
    /// A point of the chart in its own values: X is the frequency (tone chart) or the level (speech
    /// chart), Y the level in dB (tone chart) or the percentage (speech chart).
    /// </summary>
    public class PointEventArgs : EventArgs
    {
        public PointEventArgs(Point point)
        {
            Point = point;
        }

        public Point Point { get; }
    }
}
