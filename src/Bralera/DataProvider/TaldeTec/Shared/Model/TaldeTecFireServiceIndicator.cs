/*
 * Stores the left and right fire service categories for one test, attached through the indicators
 * proxy inherited from TaldeTecIndicatorObject.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "fire-service-indicator", "Fire service indicators", true)]
    public class TaldeTecFireServiceIndicator : TaldeTecIndicatorObject, IFireServiceIndicator
    {
        public short? LeftFireServiceCategory { get; set; }
        public short? RightFireServiceCategory { get; set; }
    }
}
