/*
 * Asynchronous company data access. It queries companies by title, loads a company with its
 * details by Guid or by string, saves a company along with removed items, and deletes a company by
 * id.
 */
using ObdeVex.Domain;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObdeVex.Common.Services
{
    public interface ICompanyDao
    {
        Task<IList<Company>> QueryForCompanies(string title);

        Task<Company> GetCompanyAndDetails(Guid value);
        Task<Company> GetCompanyAndDetails(string value);
        Task SaveCompany(Company company, List<Item> removedItems);
        Task DeleteCompany(Guid id);
    }
}
