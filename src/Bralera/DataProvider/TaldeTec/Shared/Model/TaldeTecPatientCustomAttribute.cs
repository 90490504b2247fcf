/*
 * Defines one custom patient attribute by name with a visibility flag, whose per-patient values
 * live in TaldeTecPatientCustomAttributeValue.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "patient-custom-attributes", "Patient custom attributes", true)]
    public class TaldeTecPatientCustomAttribute : TaldeTecObject, ICustomAttribute
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
    }
}
