// Stand-in for the SELDAVEX common database-interface library, written from its callers (parts 021 and 007).

using System;

namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IExaminer
    {
        int Id { get; }
        Guid UniqueId { get; }
        string Name { get; }
        string UserName { get; }
        string Initials { get; }
        string Title { get; }
        string Pid { get; }
        string Department { get; }
        string Address { get; }
        string Address2 { get; }
        string City { get; }
        string County { get; }
        string State { get; }
        string ZipCode { get; }
        string Country { get; }
        int CountryId { get; }
        string Email { get; }
        string Fax { get; }
        string Telephone { get; }
        string WorkEmail { get; }
        string WorkMobile { get; }
        string WorkPhone { get; }
        string WorkPhoneDirect { get; }
        string Remarks { get; }
        string XmlInfo { get; }
        bool IsEnabled { get; }
        bool IsEvaluator { get; }
        DateTime CreateDate { get; }
        DateTime UpdateDate { get; }
    }
}
