/*
 * Holds a fire service indicator: a guid plus nullable left and right category values.
 */
using System;

namespace Bralera.DataProvider.Model.Indicators
{
    public interface IFireServiceIndicator
    {
        Guid Guid { get; set; }
        short? LeftFireServiceCategory { get; set; }
        short? RightFireServiceCategory { get; set; }
    }
}
