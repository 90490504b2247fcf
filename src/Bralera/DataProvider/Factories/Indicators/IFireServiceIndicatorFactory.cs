/*
 * Declares a factory contract that builds a fire service indicator from a proxy guid and optional
 * left and right categories.
 */
using System;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.Factories.Indicators
{
    public interface IFireServiceIndicatorFactory
    {
        IFireServiceIndicator CreateFireServiceIndicator(Guid proxyGuid, short? leftFireServiceCategory, short? rightFireServiceCategory);
    }
}
