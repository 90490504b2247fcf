/*
 * Reads examiners in one of two ways: all of them with an optional predicate, or those tied to one
 * session. Each method opens its own context and returns a loaded array. The session overloads
 * pick between two lookups. A non-zero ExaminerId on the session selects examiners by that Id.
 * Otherwise examiners are found through an AmpliSessions entry with the session's Id, with the
 * predicate added when one is given.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Examiner
{
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class ExaminerReader : TaldeTecOperation, IExaminerReader
    {
        public ExaminerReader(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public IExaminer[] Get(Expression<System.Func<IExaminer, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // With no predicate every examiner is read, and the array is filled before the
                // context is disposed.
                return predicate is null
                    ? dbContext.Examiners.ToArray()
                    : dbContext.Examiners.Where(predicate).ToArray();
            }
        }

        public IExaminer[] Get(ISession sessionContext,  Expression<System.Func<IExaminer, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // A session that is not an TaldeTecSession falls through, and the method returns
                // null rather than an empty array.
                if (sessionContext is TaldeTecSession taldeTecSession)
                {
                    // A null ExaminerId counts as 0, so both null and 0 fall through to the
                    // session lookup; for example, ExaminerId 7 returns the examiner whose Id is
                    // 7.
                    if ((taldeTecSession.ExaminerId ?? 0) != 0)
                    {
                        return dbContext.Examiners.Where(x => x.Id == taldeTecSession.ExaminerId).ToArray();
                    }

                    if (predicate is null)
                    {
                        // The Any condition keeps examiners that have at least one linked session
                        // with this Id, and it is translated into the database query rather than
                        // run in memory.
                        return dbContext.Examiners.Where(
                            x => x.AmpliSessions.Any(d => d.Id == taldeTecSession.Id)).ToArray();
                    }

                    return dbContext.Examiners.Where(x =>
                        x.AmpliSessions.Any(d => d.Id == taldeTecSession.Id)).Where(predicate).ToArray();
                }
            }
            
            return null;
        }
        
        public async Task<IExaminer[]> GetAsync(Expression<System.Func<IExaminer, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                return predicate is null
                    ? await dbContext.Examiners.ToArrayAsync<IExaminer>()
                    : await dbContext.Examiners.Where(predicate).ToArrayAsync();
            }
        }

        public async Task<IExaminer[]> GetAsync(ISession sessionContext, Expression<System.Func<IExaminer, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // Follows the same order as the synchronous session overload: ExaminerId first,
                // then the session link, and null when the session is not a TaldeTecSession.
                if (sessionContext is TaldeTecSession taldeTecSession)
                {
                    if ((taldeTecSession.ExaminerId ?? 0) != 0)
                    {
                        return dbContext.Examiners.Where(x => x.Id == taldeTecSession.ExaminerId).ToArray();
                    }

                    if (predicate is null)
                    {
                        return await dbContext.Examiners.Where(
                            x => x.AmpliSessions.Any(d => d.Id == taldeTecSession.Id)).ToArrayAsync();
                    }

                    return await dbContext.Examiners.Where(x =>
                        x.AmpliSessions.Any(d => d.Id == taldeTecSession.Id)).Where(predicate).ToArrayAsync();
                }
            }
            
            return null;
        }
    }
}
