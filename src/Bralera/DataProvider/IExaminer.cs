/*
 * Examiner record contract. Id and Country have only getters, so through this interface an
 * examiner's Country cannot be set directly, while CountryId can. All other members, including the
 * create and update dates, are settable.
 */
using System;

namespace Bralera.DataProvider
{
    public interface IExaminer
    {
        int Id { get; }

        string Address { get; set; }

        string Address2 { get; set; }

        string City { get; set; }

        string Country { get; }

        int CountryId { get; set; }

        string County { get; set; }

        DateTime CreateDate { get; set; }

        string Department { get; set; }

        string Email { get; set; }

        string Fax { get; set; }

        string Initials { get; set; }

        bool IsEnabled { get; set; }

        bool IsEvaluator { get; set; }

        string Name { get; set; }

        string Pid { get; set; }

        string Remarks { get; set; }

        string State { get; set; }

        string Telephone { get; set; }

        string Title { get; set; }

        /// <summary>
        /// UniqueId is a Guid and is separate from the integer Id.
        /// </summary>
        Guid UniqueId { get; set; }

        DateTime UpdateDate { get; set; }

        string UserName { get; set; }

        string WorkEmail { get; set; }

        string WorkMobile { get; set; }

        string WorkPhone { get; set; }

        string WorkPhoneDirect { get; set; }

        string XmlInfo { get; set; }

        string ZipCode { get; set; }
    }
}
