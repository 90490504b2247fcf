/*
 * Declares a factory contract that builds an HSE indicator from a proxy guid; every category, ear
 * and flag argument is nullable, so callers may leave any of them out.
 */
using System;
using ObdeVex.Domain;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.Factories.Indicators
{
    public interface IHseIndicatorFactory
    {
        IHseIndicator CreateHseIndicator(Guid proxyGuid, bool? hseCat4, Ear? cat4Ear, short? leftHseCat, short? rightHseCat, bool? unilateralHearingLoss);
    }
}
