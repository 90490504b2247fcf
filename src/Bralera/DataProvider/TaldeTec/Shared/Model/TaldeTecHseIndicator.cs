/*
 * Stores HSE indicator results for one test: left and right HSE categories, whether category 4
 * applies and on which ear, and a unilateral hearing loss flag.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.Model.Indicators;
using ObdeVex.Domain;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "hse-indicator", "HSE indicators", true)]
    public class TaldeTecHseIndicator : TaldeTecIndicatorObject, IHseIndicator
    {
        public Ear? Cat4Ear { get; set; }
        public bool? HseCat4 { get; set; }
        public short? LeftHseCat { get; set; }
        public short? RightHseCat { get; set; }
        public bool? UnilateralHearingLoss { get; set; }
    }
}
