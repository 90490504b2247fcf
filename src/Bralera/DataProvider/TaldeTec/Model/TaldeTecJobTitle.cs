/*
 * Maps a job title with a name and a suggestions flag onto the JobTitles table.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralera.DataProvider.TaldeTec.Model
{
    [Table("JobTitles")]
    public class TaldeTecJobTitle : TaldeTecObject, IJobTitle
    {
        public bool IsAvailableForSuggestions { get; set; }
        public string Name { get; set; }
    }
}
