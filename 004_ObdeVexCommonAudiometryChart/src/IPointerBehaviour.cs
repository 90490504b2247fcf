using System;

namespace ObdeVex.Common.AudiometryChart
{
    /// <summary>
    /// Edited values being changed report through the XChanged and YChanged callbacks.
    /// </summary>
    public interface IPointerBehaviour
    {
        double EditedXValue { get; }

        double EditedYValue { get; }

        Action XChanged { get; set; }

        Action YChanged { get; set; }
    }
}
