using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralera.DataProvider.TaldeTec.Model
{
    /// <summary>
    /// A login account. It stores PasswordHash and Salt rather than the password.
    /// </summary>
    [Table("Users")]
    public class TaldeTecUser : TaldeTecObject, IUser
    {
        public TaldeTecUser()
        {
            // Starts with an empty collection, so Examiners is never null on a newly constructed
            // user.
            AmpliExaminers = new List<TaldeTecExaminer>();
        }

        public virtual ICollection<TaldeTecExaminer> AmpliExaminers { get; set; }

        public string Email { get; set; }
        public int? ExaminerId { get; set; }

        public IEnumerable<IExaminer> Examiners
        {
            get => AmpliExaminers;
            // Throws InvalidCastException unless the sequence is an ICollection of
            // TaldeTecExaminer. A plain list of IExaminer does not pass. Null is accepted and
            // clears the collection.
            set => AmpliExaminers = (ICollection<TaldeTecExaminer>)value;
        }

        public bool IsAdmin { get; set; }
        public bool IsEnabled { get; set; }
        public string Name { get; set; }
        public string PasswordHash { get; set; }
        public string Salt { get; set; }
        public Guid UniqueId { get; set; }
        public string UserName { get; set; }
    }
}
