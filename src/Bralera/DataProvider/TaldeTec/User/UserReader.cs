/*
 * Queries users with their examiners eagerly loaded, as arrays or as a single user, each in
 * synchronous and asynchronous form. Every method opens and disposes its own context, so results
 * are detached once returned; the Include of AmpliExaminers is what makes the examiners available
 * afterwards, since they cannot be loaded later from a disposed context. A null predicate means no
 * filter.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.Model;
using System.Data.Entity;

namespace Bralera.DataProvider.TaldeTec.User
{
    public class UserReader : TaldeTecOperation, IUserReader
    {
        public UserReader(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {
        }

        public IUser[] Get(Expression<Func<IUser, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (predicate == null)
                {
                    var result = dbContext.Users.Include(x => x.AmpliExaminers);
                    return result.ToArray();
                }
                else
                {
                    // The predicate is written against IUser and applied to the users query, so it
                    // must be something the query provider can translate to SQL.
                    var result = dbContext.Users.Include(x => x.AmpliExaminers).Where(predicate);
                    return result.ToArray();
                }
            }
        }

        public async Task<IUser[]> GetAsync(Expression<Func<IUser, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (predicate == null)
                {
                    // The cast gives the unfiltered query the element type IUser, so the awaited
                    // array matches the declared IUser[] result.
                    return await ((IQueryable<IUser>)dbContext.Users.Include(x => x.AmpliExaminers)).ToArrayAsync();
                }
                else
                {
                    return await dbContext.Users.Include(x => x.AmpliExaminers).Where(predicate).ToArrayAsync();
                }
            }
        }

        public IUser GetFirstOrDefault(Expression<Func<IUser, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // No ordering is applied, so which user counts as first is decided by the store;
                // null is returned when no user matches.
                if (predicate == null)
                {
                    var result = dbContext.Users.Include(x => x.AmpliExaminers);
                    return result.FirstOrDefault();
                }
                else
                {
                    var result = dbContext.Users.Include(x => x.AmpliExaminers).Where(predicate);
                    return result.FirstOrDefault();
                }
            }
        }

        public async Task<IUser> GetFirstOrDefaultAsync(Expression<Func<IUser, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (predicate == null)
                {
                    return await ((IQueryable<IUser>)dbContext.Users.Include(x => x.AmpliExaminers)).FirstOrDefaultAsync();
                }
                else
                {
                    return await dbContext.Users.Include(x => x.AmpliExaminers).Where(predicate).FirstOrDefaultAsync();
                }
            }
        }
    }
}
