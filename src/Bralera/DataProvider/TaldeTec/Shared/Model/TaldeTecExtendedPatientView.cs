/*
 * Extends the patient record with summary values such as PTA and PHL figures, HSE data, custom
 * attribute text and last-update times.
 */
using System;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "extended-patient-view", "Extended patients view", true)]
    public class TaldeTecExtendedPatientView : TaldeTecPatient, IExtendedPatient
    {
        public string CustomAttributes { get; set; }
        public string HSE { get; set; }
        public int? HseOrder { get; set; }
        /// <summary>
        /// Non-nullable, unlike LastUpdateOfTests, so it reads DateTime.MinValue when never set.
        /// </summary>
        public DateTime LastUpdateOfPatientOrTests { get; set; }
        public DateTime? LastUpdateOfTests { get; set; }
        public int? LengthOfServiceMonths { get; set; }
        public double? PHL { get; set; }
        public double? PTALeft { get; set; }
        public int? PtaOrder { get; set; }
        public double? PTARight { get; set; }
    }
}
