using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Company
{
    /// <summary>
    ///     Represents a reader for retrieving company information from the TaldeTec database.
    /// </summary>
    public class CompanyReader : TaldeTecOperation, ICompanyReader
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CompanyReader" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">The connection string provider.</param>
        public CompanyReader(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        /// <summary>
        ///     Retrieves a collection of companies based on the specified predicate.
        /// </summary>
        /// <param name="predicate">The predicate used to filter the companies.</param>
        /// <returns>An array of companies that match the specified predicate.</returns>
        public ICompany[] Get(Expression<Func<ICompany, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // A null predicate returns every company.
                if (predicate is null)
                {
                    // The generic argument widens the element type to ICompany for the returned
                    // array.
                    return dbContext.Companies.ToArray<ICompany>();
                }

                // The interface-typed predicate must contain only members Entity Framework can
                // translate to SQL.
                return dbContext.Companies.Where(predicate).ToArray();
            }
        }

        /// <summary>
        ///     Retrieves a collection of companies asynchronously based on the specified predicate.
        /// </summary>
        /// <param name="predicate">The predicate used to filter the companies.</param>
        /// <returns>An array of companies that match the specified predicate.</returns>
        public async Task<ICompany[]> GetAsync(Expression<Func<ICompany, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (predicate is null)
                {
                    return await dbContext.Companies.ToArrayAsync<ICompany>();
                }

                // The await sits inside the using block, so the context stays alive until the
                // query completes.
                return await dbContext.Companies.Where(predicate).ToArrayAsync();
            }
        }
    }
}
