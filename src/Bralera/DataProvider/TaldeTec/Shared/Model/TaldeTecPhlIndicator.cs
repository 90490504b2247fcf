/*
 * Stores a single PHL value for one test, reached through the test's indicators proxy.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "phl-indicator", "PHL indicators", true)]
    public class TaldeTecPhlIndicator : TaldeTecIndicatorObject, IPhlIndicator
    {
        public double? Phl { get; set; }
    }
}
