/*
 * Stores four Pulheems values for one test, an HF and an LF value for each ear, linked to the
 * test's indicators proxy.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "pulheems-indicator", "Pulheems indicators", true)]
    public class TaldeTecPulheemsIndicator : TaldeTecIndicatorObject, IPulheemsIndicator
    {
        public int? LeftHfPulheems { get; set; }
        public int? LeftLfPulheems { get; set; }
        public int? RightHfPulheems { get; set; }
        public int? RightLfPulheems { get; set; }

    }
}
