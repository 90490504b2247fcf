/*
 * Contract that builds a PointStyle from a given data object.
 */
using System.Diagnostics.CodeAnalysis;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
    public interface IPointStyleCreator
    {
        PointStyle CreatePointStyle(object basedOn);
    }
}
