using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.CustomAttribute
{
    /// <summary>
    ///     Represents a custom attribute reader that retrieves custom attributes from the DB.
    /// </summary>
    public class CustomAttributeReader : TaldeTecOperation, ICustomAttributeReader
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CustomAttributeReader" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">The connection string provider.</param>
        public CustomAttributeReader(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        /// <summary>
        ///     Retrieves custom attributes based on the specified predicate.
        /// </summary>
        /// <param name="predicate">The predicate used to filter the custom attributes.</param>
        /// <returns>An array of custom attributes that match the specified predicate.</returns>
        public ICustomAttribute[] Get(Expression<Func<ICustomAttribute, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // A null predicate returns every row instead of filtering.
                if (predicate is null)
                {
                    // The generic argument widens the element type so the result can be returned
                    // as ICustomAttribute[].
                    return dbContext.CustomPatientAttributes.ToArray<ICustomAttribute>();
                }

                // The predicate is written against ICustomAttribute but applied to the model set,
                // so it must use only members Entity Framework can translate to SQL.
                return dbContext.CustomPatientAttributes.Where(predicate).ToArray();
            }
        }

        /// <summary>
        ///     Retrieves custom attributes asynchronously based on the specified predicate.
        /// </summary>
        /// <param name="predicate">The predicate used to filter the custom attributes.</param>
        /// <returns>An array of custom attributes that match the specified predicate.</returns>
        public async Task<ICustomAttribute[]> GetAsync(Expression<Func<ICustomAttribute, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (predicate is null)
                {
                    return await dbContext.CustomPatientAttributes.ToArrayAsync<ICustomAttribute>();
                }

                // The context is disposed only after the awaited query finishes, because the await
                // sits inside the using block.
                return await dbContext.CustomPatientAttributes.Where(predicate).ToArrayAsync();
            }
        }
    }
}
