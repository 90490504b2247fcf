/*
 * Holds a login account: user name, email, password hash with salt, admin and enabled flags, last
 * login time, and an optional link to one examiner.
 */
using System;
using System.Collections.Generic;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Newtonsoft.Json;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "user", "Users", true)]
    public class TaldeTecUser : TaldeTecObject, IUser
    {
        public string Email { get; set; }
        public Guid? ExaminerGuid { get; set; }
        /// <summary>
        /// Examiners, below, builds a new array from this on each read: empty when it is null,
        /// otherwise holding just this examiner.
        /// </summary>
        public TaldeTecExaminer Examiner { get; set; }
        /// <summary>
        /// The user's one examiner, as the list the data provider contract asks for.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<IExaminer> Examiners => Examiner == null ? new IExaminer[0] : new IExaminer[] { Examiner };
        public bool IsAdmin { get; set; }
        public bool IsEnabled { get; set; }
        public DateTime? LastLogin { get; set; }
        public string Name { get; set; }
        public string PasswordHash { get; set; }
        public string Salt { get; set; }
        public Guid UniqueId { get; set; }
        public string UserName { get; set; }
    }
}
