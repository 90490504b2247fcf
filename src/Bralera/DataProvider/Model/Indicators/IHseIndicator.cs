/*
 * Holds an HSE indicator: a guid, nullable left and right categories, a HseCat4 flag with an
 * optional Cat4Ear, and a nullable UnilateralHearingLoss flag.
 */
using System;
using ObdeVex.Domain;

namespace Bralera.DataProvider.Model.Indicators
{
    public interface IHseIndicator
    {
        Guid Guid { get; set; }
        bool? HseCat4 { get; set; }
        short? LeftHseCat { get; set; }
        short? RightHseCat { get; set; }
        bool? UnilateralHearingLoss { get; set; }
        Ear? Cat4Ear { get; set; }
    }
}
