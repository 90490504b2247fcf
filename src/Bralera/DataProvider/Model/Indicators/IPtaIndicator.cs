/*
 * Holds a PTA indicator: a guid with nullable PtaLeft and PtaRight values.
 */
using System;

namespace Bralera.DataProvider.Model.Indicators
{
    public interface IPtaIndicator
    {
        Guid Guid { get; set; }
        double? PtaLeft { get; set; }
        double? PtaRight { get; set; }
    }
}
