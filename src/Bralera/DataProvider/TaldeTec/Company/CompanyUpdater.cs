using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Data.Entity;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Company
{
    /// <summary>
    ///     Represents a class that provides functionality for updating companies in the TaldeTec database.
    /// </summary>
    public class CompanyUpdater : TaldeTecOperation, ICompanyUpdater
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CompanyUpdater" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">The connection string provider used to establish a database connection.</param>
        public CompanyUpdater(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        /// <summary>
        ///     Updates the specified companies in the database.
        /// </summary>
        /// <param name="items">The companies to be updated.</param>
        public void Update(params ICompany[] items)
        {
            // A null or empty array returns before the database is touched.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    // Setting the state to Modified attaches the item and overwrites every column
                    // of the row with the same key.
                    dbContext.Entry(item).State = EntityState.Modified;
                    // Saving per item means earlier companies stay committed if a later one fails.
                    dbContext.SaveChanges();
                }
            }
        }

        /// <summary>
        ///     Asynchronously updates the collection of companies.
        /// </summary>
        /// <param name="items">The companies to be updated.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task UpdateAsync(params ICompany[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    dbContext.Entry(item).State = EntityState.Modified;
                    await dbContext.SaveChangesAsync();
                }
            }
        }
    }
}
