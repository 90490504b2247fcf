/*
 * Reads job titles, either all of them or those matching a caller's predicate, into an array. The
 * sync and async methods take the same path, each with its own short-lived context.
 */
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.JobTitle
{
    public class JobTitleReader : TaldeTecOperation, IJobTitleReader
    {
        public JobTitleReader(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {
        }

        public IJobTitle[] Get(Expression<Func<IJobTitle, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // A null predicate means no filter, so every row is returned.
                if (predicate == null)
                {
                    return dbContext.JobTitles.ToArray<IJobTitle>();
                }

                // The predicate is an expression tree, so the query provider applies it in the
                // database rather than in memory. It may use only members the provider can
                // translate.
                return dbContext
                    .JobTitles
                    .Where(predicate)
                    .ToArray();
            }
        }

        public async Task<IJobTitle[]> GetAsync(Expression<Func<IJobTitle, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (predicate == null)
                {
                    // The array is filled inside the using block. A lazy query returned past it
                    // would run against a disposed context.
                    return await dbContext.JobTitles.ToArrayAsync<IJobTitle>();
                }

                return await dbContext
                    .JobTitles
                    .Where(predicate)
                    .ToArrayAsync();
            }
        }
    }
}
