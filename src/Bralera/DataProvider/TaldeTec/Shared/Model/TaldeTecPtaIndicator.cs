/*
 * Stores the left and right PTA values for one test, grouped with its other indicators under the
 * test's indicators proxy.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "pta-indicator", "PTA indicators", true)]
    public class TaldeTecPtaIndicator : TaldeTecIndicatorObject, IPtaIndicator
    {
        public double? PtaLeft { get; set; }
        public double? PtaRight { get; set; }
    }
}
