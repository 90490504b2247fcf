/*
 * Holds a PHL indicator: a guid and one nullable value, not split by side.
 */
using System;

namespace Bralera.DataProvider.Model.Indicators
{
    public interface IPhlIndicator
    {
        Guid Guid { get; set; }
        double? Phl { get; set; }
    }
}
