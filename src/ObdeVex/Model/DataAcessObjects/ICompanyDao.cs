/*
 * Declares asynchronous company data access: lookup by string or Guid, search by title, saving
 * with a list of removed items, and deletion by Guid.
 */
using ObdeVex.Domain;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObdeVex.Model.DataAcessObjects
{
    public interface ICompanyDao
    {
        Task<Company> GetCompanyAndDetails(string value);
        Task<System.Collections.Generic.IList<Company>> QueryForCompanies(string title);
        Task<Company> GetCompanyAndDetails(Guid value);

        Task SaveCompany(Company company, List<Item> removedItems);
        Task DeleteCompany(Guid id);
    }
}
