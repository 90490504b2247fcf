/*
 * Maps a company with a name and a suggestions flag onto the Companies table.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralera.DataProvider.TaldeTec.Model
{
    [Table("Companies")]
    public class TaldeTecCompany : TaldeTecObject, ICompany
    {
        public bool IsAvailableForSuggestions { get; set; }
        public string Name { get; set; }
    }
}
