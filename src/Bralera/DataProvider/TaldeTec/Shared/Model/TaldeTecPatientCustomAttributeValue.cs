/*
 * Stores one patient's text value for one custom attribute, naming both the attribute and the
 * patient by GUID and by numeric id.
 */
using System;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "patient-custom-attributes-values", "Patient custom attributes values", true)]
    public class TaldeTecPatientCustomAttributeValue : TaldeTecObject, ICustomAttributeValue
    {
        public Guid AttributeGuid { get; set; }
        public int AttributeId { get; set; }
        /// <summary>
        /// Only the patient has a navigation; the attribute is reached by its keys alone.
        /// </summary>
        public virtual TaldeTecPatient Patient { get; set; }
        public Guid PatientGuid { get; set; }
        public int PatientId { get; set; }
        public string Value { get; set; }

    }
}
