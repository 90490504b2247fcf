/*
 * Stores the left and right NIHL values for one test, attached to the test's indicators proxy.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "nihl-indicator", "NIHL indicators", true)]
    public class TaldeTecNihlIndicator : TaldeTecIndicatorObject, INihlIndicator
    {
        public double? LeftNihl { get; set; }
        public double? RightNihl { get; set; }
    }
}
