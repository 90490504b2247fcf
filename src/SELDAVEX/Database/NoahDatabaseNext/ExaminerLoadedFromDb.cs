/*
 * Implements IExaminer from nothing but the initials. Every other member is a get-only
 * auto-property that is never assigned, so it keeps its default: null strings, 0 for Id and
 * CountryId, Guid.Empty, false, and DateTime.MinValue.
 */
using System;

using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    /// <summary>
    /// The examiner of a stored session: Noah keeps only the initials of the user who stored it.
    /// </summary>
    public class ExaminerLoadedFromDb : IExaminer
    {
        /// <summary>
        /// The initials are stored as given; null is accepted.
        /// </summary>
        public ExaminerLoadedFromDb(string initials)
        {
            Initials = initials;
        }

        public string Initials { get; }

        /// <summary>
        /// Id stays 0 and UniqueId stays Guid.Empty, so these cannot tell one loaded examiner from
        /// another.
        /// </summary>
        public int Id { get; }
        public Guid UniqueId { get; }
        public string Name { get; }
        public string UserName { get; }
        public string Title { get; }
        public string Pid { get; }
        public string Department { get; }
        public string Address { get; }
        public string Address2 { get; }
        public string City { get; }
        public string County { get; }
        public string State { get; }
        public string ZipCode { get; }
        public string Country { get; }
        public int CountryId { get; }
        public string Email { get; }
        public string Fax { get; }
        public string Telephone { get; }
        public string WorkEmail { get; }
        public string WorkMobile { get; }
        public string WorkPhone { get; }
        public string WorkPhoneDirect { get; }
        public string Remarks { get; }
        public string XmlInfo { get; }
        public bool IsEnabled { get; }
        public bool IsEvaluator { get; }
        public DateTime CreateDate { get; }
        public DateTime UpdateDate { get; }
    }
}
