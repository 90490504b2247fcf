using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Company
{
    /// <summary>
    ///     Represents a class that provides functionality for creating companies in the TaldeTec database.
    /// </summary>
    public class CompanyCreator : TaldeTecOperation, ICompanyCreator
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CompanyCreator" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">The connection string provider for accessing the database.</param>
        public CompanyCreator(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        /// <summary>
        ///     Inserts the specified companies into the TaldeTec database.
        /// </summary>
        /// <param name="items">The companies to insert.</param>
        public void Insert(params ICompany[] items)
        {
            // A null or empty array returns before the database is touched.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // All matching companies are staged first, so the single SaveChanges writes the
                // whole batch together or throws.
                AddCompanies(items, dbContext);
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        ///     Asynchronously inserts companies into the TaldeTec database.
        /// </summary>
        /// <param name="items">The companies to insert.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task InsertAsync(params ICompany[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // Staging is synchronous; only the save is awaited.
                AddCompanies(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        /// <summary>
        ///     Adds companies to the <see cref="TaldeTecContext" />.
        /// </summary>
        /// <param name="items">The companies to add.</param>
        /// <param name="dbContext">The database context to update.</param>
        private void AddCompanies(ICompany[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                // Only TaldeTecCompany instances can be added to this set; other ICompany
                // implementations are skipped without error.
                if (item is TaldeTecCompany company)
                {
                    dbContext.Companies.Add(company);
                }
            }
        }
    }
}
