/*
 * Maps a named patient custom attribute with a visibility flag onto the PatientCustomAttributes
 * table; both fields are marked required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralera.DataProvider.TaldeTec.Model
{
    [Table("PatientCustomAttributes")]
    public class TaldeTecPatientCustomAttribute : TaldeTecObject, ICustomAttribute
    {
        [Required]
        public string Name { get; set; }
        [Required]
        public bool Visible { get; set; }
    }
}
