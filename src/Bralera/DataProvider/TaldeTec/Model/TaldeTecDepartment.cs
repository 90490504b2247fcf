/*
 * Maps a department onto the Departments table, with DepartmentName and Name kept apart and a
 * suggestions flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralera.DataProvider.TaldeTec.Model
{
    [Table("Departments")]
    public class TaldeTecDepartment : TaldeTecObject, IDepartment
    {
        public string DepartmentName { get; set; }
        public bool IsAvailableForSuggestions { get; set; }
        public string Name { get; set; }
    }
}
