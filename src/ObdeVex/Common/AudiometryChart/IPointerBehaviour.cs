using System;

namespace ObdeVex.Common.AudiometryChart
{
    /// <summary>
    /// Edited values being changed report through the XChanged and YChanged callbacks. The pointer
    /// layer sets them when its host moves the pointer.
    /// </summary>
    public interface IPointerBehaviour
    {
        double EditedXValue { get; set; }

        double EditedYValue { get; set; }

        Action XChanged { get; set; }

        Action YChanged { get; set; }
    }
}
