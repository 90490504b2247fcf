/*
 * Implements ICompanyDao by forwarding each method to the remote companyService. Every call goes
 * through ServiceBase with the method's arguments packed, in order, into an object array. The
 * returned task completes when the server answers.
 */
using System;
using System.Collections.Generic;
using ObdeVex.Domain;
using ObdeVex.Model.DataAcessObjects;
using System.Threading.Tasks;

namespace ObdeVex.Model
{
    public class AudaeraCompanyService : ServiceBase, ICompanyDao
    {
        public AudaeraCompanyService(string url, AMFCredentials credentials)
            : base(url, credentials)
        {
        }

        /// <summary>
        /// A new AMFConnection is built on each access, so every call picks up the current URL and
        /// Credentials.
        /// </summary>
        protected override AMFConnection Connection
        {
            get { return new AMFConnection(URL, Credentials) { Service = "companyService" }; }
        }

        public Task DeleteCompany(Guid id)
        {
            return Call("deleteCompany", new object[] { id });
        }

        public Task<Company> GetCompanyAndDetails(string value)
        {
            return Call<Company>("getCompanyAndDetails", new object[] { value });
        }

        /// <summary>
        /// Calls the same remote method as the string overload; only the type of the argument sent
        /// differs.
        /// </summary>
        public Task<Company> GetCompanyAndDetails(Guid value)
        {
            return Call<Company>("getCompanyAndDetails", new object[] { value });
        }

        public Task<IList<Company>> QueryForCompanies(string title)
        {
            return CallList<Company>("queryForCompanies", new object[] { title });
        }

        public Task SaveCompany(Company company, List<Item> removedItems)
        {
            return Call("saveCompany", new object[] { company, removedItems });
        }
    }
}
