/*
 * Declares a factory contract that builds a PHL indicator from a proxy guid and one nullable
 * value, with no split into left and right.
 */
using System;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.Factories.Indicators
{
    public interface IPhlIndicatorFactory
    {
        IPhlIndicator CreatePhlIndicator(Guid proxyGuid, double? phl);
    }
}
