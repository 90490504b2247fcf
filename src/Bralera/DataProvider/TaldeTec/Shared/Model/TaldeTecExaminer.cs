/*
 * Holds one examiner's contact, identity and work details together with the sessions they ran and
 * the instrument verifications linked to them. Sessions exposes AmpliSessions through the ISession
 * contract, and User with UserGuid links the examiner to a login account whose Examiner and
 * ExaminerGuid point back.
 */
using System;
using System.Collections.Generic;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "examiner", "Examiners", true)]
    public class TaldeTecExaminer : TaldeTecObject, IExaminer
    {
        public string Address { get; set; }
        public string Address2 { get; set; }
        public virtual TaldeTecUser User { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public int CountryId { get; set; }
        public string County { get; set; }
        public string Department { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string Initials { get; set; }
        public virtual ICollection<TaldeTecInstrumentVerification> InstrumentVerifications { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsEvaluator { get; set; }
        public string Name { get; set; }
        public string Pid { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Starts as an empty list so a new examiner has no sessions rather than null, though the
        /// setter can still replace it, null included.
        /// </summary>
        public virtual ICollection<TaldeTecSession> AmpliSessions { get; set; } = new List<TaldeTecSession>();

        /// <summary>
        /// Returns the same collection object as AmpliSessions, not a copy, so sessions added there
        /// appear here and a null AmpliSessions makes this null.
        /// </summary>
        public IEnumerable<ISession> Sessions => AmpliSessions;
        public string State { get; set; }
        public string Telephone { get; set; }
        public string Title { get; set; }
        public Guid UniqueId { get; set; }
        public Guid? UserGuid { get; set; }
        public string UserName { get; set; }
        public string WorkEmail { get; set; }
        public string WorkMobile { get; set; }
        public string WorkPhone { get; set; }
        public string WorkPhoneDirect { get; set; }
        public string XmlInfo { get; set; }
        public string ZipCode { get; set; }
    }
}
