/*
 * Carries only a patient identifier plus the shared base fields, a slimmer read shape than the
 * full patient.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "patient-identifiers", "Patient identifiers", true)]
    public class TaldeTecPatientIdentifierView : TaldeTecObject
    {
        public string PatientIdentifier { get; set; }
    }
}
