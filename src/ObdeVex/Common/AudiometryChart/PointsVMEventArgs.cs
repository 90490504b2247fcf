using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ObdeVex.Common.AudiometryChart
{
    /// <summary>
    /// The readings (point view models) a request is about, such as those to remove.
    /// </summary>
    public class PointsVMEventArgs : EventArgs
    {
        public PointsVMEventArgs(IEnumerable<INotifyPropertyChanged> points)
        {
            Points = points;
        }

        public IEnumerable<INotifyPropertyChanged> Points { get; }
    }
}
