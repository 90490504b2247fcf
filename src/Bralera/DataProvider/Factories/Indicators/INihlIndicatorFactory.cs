/*
 * Declares a factory contract that builds a NIHL indicator from a proxy guid and nullable left and
 * right values.
 */
using System;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.Factories.Indicators
{
    public interface INihlIndicatorFactory
    {
        INihlIndicator CreateNihlIndicator(Guid proxyGuid, double? leftNihl, double? rightNihl);
    }
}
