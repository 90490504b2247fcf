/*
 * Carries only the company, department, employment status, job title and location fields also
 * found on TaldeTecPatient, under its own route.
 */
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "patient-suggestions", "Patient suggestions", true)]
    public class TaldeTecPatientSuggestionDataView : TaldeTecObject
    {
        public string Company { get; set; }
        public string Department { get; set; }
        public string EmploymentStatus { get; set; }
        public string JobTitle { get; set; }
        public string Location { get; set; }
    }
}
