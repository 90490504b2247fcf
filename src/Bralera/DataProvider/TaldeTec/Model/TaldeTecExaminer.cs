/*
 * Maps an examiner, with contact, address and work details, onto the Examiners table. Its sessions
 * and optional user link are held as TaldeTec entity types for the mapping. They are exposed again
 * through the interface-typed Sessions and User properties.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralera.DataProvider.TaldeTec.Model
{
    [Table("Examiners")]
    public class TaldeTecExaminer : TaldeTecObject, IExaminer
    {

        /// <summary>
        /// Starts with an empty session list so Sessions can be enumerated on a new examiner before
        /// anything is loaded.
        /// </summary>
        public TaldeTecExaminer()
        {
            AmpliSessions = new List<TaldeTecSession>();
        }

        public string Address { get; set; }
        public string Address2 { get; set; }

        public virtual ICollection<TaldeTecSession> AmpliSessions { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public int CountryId { get; set; }
        public string County { get; set; }
        public string Department { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string Initials { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsEvaluator { get; set; }
        public string Name { get; set; }
        public string Pid { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Read-only view of AmpliSessions with no setter here, so sessions can only be replaced
        /// through AmpliSessions itself.
        /// </summary>
        public IEnumerable<ISession> Sessions => AmpliSessions;
        public string State { get; set; }
        public string Telephone { get; set; }
        public string Title { get; set; }
        public System.Guid UniqueId { get; set; }

        /// <summary>
        /// Ties this navigation to the nullable UserId, so an examiner can be stored with no linked
        /// user.
        /// </summary>
        [ForeignKey("UserId")]
        public virtual TaldeTecUser AmpliUser { get; set; }
        public IUser User
        {
            get => AmpliUser;
            // Any IUser that is not an TaldeTecUser throws InvalidCastException. A null value
            // clears the link.
            set => AmpliUser = (TaldeTecUser)value;
        }
        public int? UserId { get; set; }
        public string UserName { get; set; }
        public string WorkEmail { get; set; }
        public string WorkMobile { get; set; }
        public string WorkPhone { get; set; }
        public string WorkPhoneDirect { get; set; }
        public string XmlInfo { get; set; }
        public string ZipCode { get; set; }
    }
}
