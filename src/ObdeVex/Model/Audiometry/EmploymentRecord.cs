/*
 * Groups employments by company and answers date queries over them. A CompanyEmploymentRecord
 * starts from one employment and may gain more. It takes its company and join date from the first
 * one added, and its leave date and reason from the last, so the order of adds matters.
 * EmploymentRecord keeps these groups in a list and returns the first group whose span covers a
 * date, or the first that holds a given employment.
 */
namespace ObdeVex.Model.Audiometry
{
    using ObdeVex.Domain;
    using SELDAVEX.Common.DatabaseInterface;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CompanyEmploymentRecord
    {
        /// <summary>
        /// Never empty, because the constructor adds one entry; the [0] and Last() reads depend on
        /// that.
        /// </summary>
        private readonly List<Employment> Employments = new List<Employment>();

        internal CompanyEmploymentRecord(Employment e)
        {
            this.Employments.Add(e);
        }

        public Company Company => this.Employments[0].Company;

        public DateTime? JoinedDate => this.Employments[0].StartDate;
        public DateTime? LeftDate => this.Employments.Last().EndDate;
        public string LeavingReason => this.Employments.Last().LeavingReason;
        internal void Add(Employment e) => this.Employments.Add(e);
        internal bool Contains(Employment e) => this.Employments.Contains(e);

        public bool WasEmployedHereAt(DateTime t)
        {
            // A missing date leaves that side open, and both ends are inclusive: joined 1 March,
            // left 31 May, asked about 31 May gives true.
            if (JoinedDate.HasValue) { if (JoinedDate.Value > t) { return false; } }
            if (LeftDate.HasValue) { if (LeftDate.Value < t) { return false; } }

            return true;
        }

        public string LengthOfService(DateTime at)
        {
            TimeSpan duration;

            if (this.JoinedDate != null)
            {
                // A leave date strictly before at measures joined-to-left and wraps the text in
                // parentheses; otherwise it measures joined-to-at. Months are total months less
                // twelve per whole year, so 800 days gives 2y and 26 - 24 = 2m.
                if (this.LeftDate != null && this.LeftDate! < at)
                {
                    duration = this.LeftDate!.Value.Subtract(this.JoinedDate!.Value);
                    var months = duration.GetMonths() - (duration.GetYears() * 12);
                    var result = "(" + duration.GetYears().ToString() + "y " + months.ToString() + "m)";

                    return result;
                }
                else
                {
                    duration = at.Subtract(this.JoinedDate!.Value);
                    var months = duration.GetMonths() - (duration.GetYears() * 12);
                    var result = duration.GetYears().ToString() + "y " + months.ToString() + "m";

                    return result;
                }
            }
            else
            {
                return "";
            }
        }
    }

    public class EmploymentRecord
    {
        public List<CompanyEmploymentRecord> CompanyEmployments { get; } = new List<CompanyEmploymentRecord>();

        public static EmploymentRecord BuildFromPatient(IPatient p) => new();
        
        public CompanyEmploymentRecord? GetCompanyEmploymentAtDate(DateTime t)
        {
            return this.CompanyEmployments.FirstOrDefault(c => c.WasEmployedHereAt(t));
        }

        public CompanyEmploymentRecord? GetEmploymentRecordForEmployment(Employment e)
        {
            return this.CompanyEmployments.FirstOrDefault(c => c.Contains(e));
        }

        private void Add(CompanyEmploymentRecord c) => this.CompanyEmployments.Add(c);
    }
}
