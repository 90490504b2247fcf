using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Linq;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Company
{
    /// <summary>
    ///     Provides functionality to delete companies.
    /// </summary>
    public class CompanyDeleter : TaldeTecOperation, ICompanyDeleter
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CompanyDeleter" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">
        ///     The connection string provider.
        /// </param>
        public CompanyDeleter(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        /// <summary>
        ///     Deletes the specified companies.
        /// </summary>
        /// <param name="items">
        ///     The companies to be deleted.
        /// </param>
        public void Delete(params ICompany[] items)
        {
            // A null or empty array returns before the database is touched.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // All removals are staged before the one save, so the deletes are committed as a
                // single batch.
                RemoveCompanies(items, dbContext);
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        ///     Asynchronously deletes the specified companies.
        /// </summary>
        /// <param name="items">The companies to be deleted.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task DeleteAsync(params ICompany[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // The lookups inside RemoveCompanies run synchronously even here; only the save is
                // awaited.
                RemoveCompanies(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        /// <summary>
        ///     Removes the specified items from the database context.
        /// </summary>
        /// <param name="items">The items to be removed.</param>
        /// <param name="dbContext">The database context.</param>
        private void RemoveCompanies(ICompany[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                // Companies are matched by Id only; a missing Id makes SingleOrDefault return
                // null, and that item is skipped.
                var company = dbContext.Companies.Where(x => x.Id == item.Id).SingleOrDefault();
                if (company != null)
                {
                    dbContext.Companies.Remove(company);
                }
            }
        }
    }
}
