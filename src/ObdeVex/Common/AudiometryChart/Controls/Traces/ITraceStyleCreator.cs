/*
 * Contract that builds the line style for a connection between two data objects.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
    public interface ITraceStyleCreator
    {
        TraceStyle CreateTraceStyle(INotifyPropertyChanged startPoint, INotifyPropertyChanged endPoint);
    }
}
