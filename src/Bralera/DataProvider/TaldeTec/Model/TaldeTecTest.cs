/*
 * Maps a test, with its raw byte data, settings, status and ear side ids, onto the Tests table.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralera.DataProvider.TaldeTec.Model
{
    [Table("Tests")]
    public class TaldeTecTest : TaldeTecObject, ITest
    {
        public TaldeTecTest()
        {}

        public byte[] Data { get; set; }
        public int EarSideId { get; set; }
        public string Name { get; set; }
        public string PathologyInfo { get; set; }
        public string PublicData { get; set; }
        /// <summary>
        /// Pairs Session with the nullable SessionId, so a test may be stored without a session.
        /// </summary>
        [ForeignKey("SessionId")]
        public virtual TaldeTecSession Session { get; set; }
        public int? SessionId { get; set; }
        public string Settings { get; set; }
        public int StatusId { get; set; }
    }
}
