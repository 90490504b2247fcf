/*
 * Holds a Pulheems indicator: a guid plus nullable LF and HF integers for both the left and right
 * sides.
 */
using System;

namespace Bralera.DataProvider.Model.Indicators
{
    public interface IPulheemsIndicator
    {
        Guid Guid { get; set; }
        int? LeftLfPulheems { get; set; }
        int? LeftHfPulheems { get; set; }
        int? RightLfPulheems { get; set; }
        int? RightHfPulheems { get; set; }
    }
}
