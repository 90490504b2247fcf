/*
 * Reads tests from a new context per call, either across all tests or only those whose SessionId
 * equals a given session's Id. Any predicate is added to the same Entity Framework query, so it
 * runs in the database and must be translatable there. The asynchronous overloads repeat the
 * synchronous logic with ToArrayAsync.
 */
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Test
{
    public class TestReader : TaldeTecOperation, ITestReader
    {
        public TestReader(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        public ITest[] Get(Expression<Func<ITest, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // No predicate returns every test in the table.
                if (predicate == null)
                    return dbContext.Tests.ToArray();
                else
                    return dbContext.Tests.Where(predicate).ToArray();
            }
        }
        public ITest[] Get(ISession owner, Expression<Func<ITest, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // Only a TaldeTecSession supplies the Id used to match SessionId; other owners
                // fall through.
                if (owner is TaldeTecSession dbSession)
                {
                    if (predicate == null)
                    {
                        return dbContext.Tests.Where(x => x.SessionId == dbSession.Id).ToArray();
                    }
                    else
                    {
                        // The owner filter comes first and the predicate only narrows it, so
                        // results never include tests of another session.
                        return dbContext.Tests.Where(x => x.SessionId == dbSession.Id).Where(predicate).ToArray();
                    }
                }
                // Returns null, not an empty array, when the owner is null or not an
                // TaldeTecSession.
                return null;
            }
        }


        /// <summary>
        /// Same behaviour as the synchronous Get, awaited.
        /// </summary>
        public async Task<ITest[]> GetAsync(Expression<Func<ITest, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (predicate == null)
                    return await dbContext.Tests.ToArrayAsync();
                else
                    return await dbContext.Tests.Where(predicate).ToArrayAsync();
            }
        }
        /// <summary>
        /// Asynchronous form of the owner overload, with the same SessionId filter followed by the
        /// optional predicate.
        /// </summary>
        public async Task<ITest[]> GetAsync(ISession owner, Expression<Func<ITest, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (owner is TaldeTecSession dbSession)
                {
                    if (predicate == null)
                    {
                        return await dbContext.Tests.Where(x => x.SessionId == dbSession.Id).ToArrayAsync();
                    }
                    else
                    {
                        return await dbContext.Tests.Where(x => x.SessionId == dbSession.Id).Where(predicate).ToArrayAsync();
                    }
                }
                // Same null result as the synchronous overload for an owner that is not an
                // TaldeTecSession.
                return null;
            }
        }
    }
}
