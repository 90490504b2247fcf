using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Bralera.DataProvider.TaldeTec.Model
{
    /// <summary>
    /// Holds one attribute value for one patient. AttributeId refers to an
    /// TaldeTecPatientCustomAttribute Id, but no navigation property enforces this here.
    /// </summary>
    [Table("PatientCustomAttributesValues")]
    public class TaldeTecPatientCustomAttributeValue : TaldeTecObject, ICustomAttributeValue
    {
        [Required]
        public int AttributeId { get; set; }
        /// <summary>
        /// Both the navigation property and PatientId are required. By EF naming convention,
        /// PatientId is the foreign key behind Patient.
        /// </summary>
        [Required]
        public virtual TaldeTecPatient Patient { get; set; }
        [Required]
        public int PatientId { get; set; }
        /// <summary>
        /// Stored as text whatever the attribute holds. A null value is allowed.
        /// </summary>
        public string Value { get; set; }
    }
}
