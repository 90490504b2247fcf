/*
 * Declares a factory contract that builds a PTA indicator from a proxy guid and nullable left and
 * right values; the model names these PtaLeft and PtaRight.
 */
using System;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.Factories.Indicators
{
    public interface IPtaIndicatorFactory
    {
        IPtaIndicator CreatePtaIndicator(Guid proxyGuid, double? leftPta, double? rightPta);
    }
}
