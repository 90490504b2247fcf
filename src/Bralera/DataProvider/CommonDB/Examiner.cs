/*
 * Holds an examiner as plain auto-properties with no logic or validation. ExaminerBuilder assigns
 * all of them in one object initializer.
 */
using SELDAVEX.Common.DatabaseInterface;
using System;

namespace Bralera.DataProvider.CommonDB
{
    /// <summary>
    /// Examiner data copied from the common database by ExaminerBuilder. Country and Id have
    /// internal setters, so only this assembly can set them.
    /// </summary>
    internal class Examiner : Bralera.DataProvider.IExaminer
    {
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Country { get; internal set; }
        /// <summary>
        /// Stored separately from Country. Nothing here checks that the two agree.
        /// </summary>
        public int CountryId { get; set; }
        public string County { get; set; }
        /// <summary>
        /// If never assigned, this stays at DateTime.MinValue.
        /// </summary>
        public DateTime CreateDate { get; set; }
        public string Department { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        /// <summary>
        /// 0 until assigned.
        /// </summary>
        public int Id { get; internal set; }
        public string Initials { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsEvaluator { get; set; }
        public string Name { get; set; }
        public string Pid { get; set; }
        public string Remarks { get; set; }
        public string State { get; set; }
        public string Telephone { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Guid.Empty until assigned.
        /// </summary>
        public Guid UniqueId { get; set; }
        public DateTime UpdateDate { get; set; }
        public string UserName { get; set; }
        public string WorkEmail { get; set; }
        public string WorkMobile { get; set; }
        public string WorkPhone { get; set; }
        public string WorkPhoneDirect { get; set; }
        /// <summary>
        /// Kept as a raw string and not parsed here.
        /// </summary>
        public string XmlInfo { get; set; }
        public string ZipCode { get; set; }
    }
}
