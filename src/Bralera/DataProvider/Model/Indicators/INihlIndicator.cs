/*
 * Holds a NIHL indicator: a guid with nullable left and right values.
 */
using System;

namespace Bralera.DataProvider.Model.Indicators
{
    public interface INihlIndicator
    {
        Guid Guid { get; set; }
        double? LeftNihl { get; set; }
        double? RightNihl { get; set; }
    }
}
