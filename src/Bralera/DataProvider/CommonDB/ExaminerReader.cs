/*
 * Reads examiners from a CommonDB database, using only the database's selected examiner. Each Get
 * builds that one examiner and returns it in a one-element array when there is no predicate or the
 * predicate accepts it, and an empty array otherwise. The session context is never used. The async
 * versions run the same work on the thread pool.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.CommonDB.Builders;

namespace Bralera.DataProvider.CommonDB
{
    public class ExaminerReader : IExaminerReader
    {
        private readonly SELDAVEX.Common.DatabaseInterface.IDatabase database;

        public ExaminerReader(SELDAVEX.Common.DatabaseInterface.IDatabase database)
        {
            this.database = database;
        }

        public IExaminer[] Get(Expression<Func<IExaminer, bool>> predicate = null)
        {
            var result = this.database.SelectedExaminer;
            var candidate = ExaminerBuilder.FromCommonDbExaminer(result);

            return Get(predicate, candidate);
        }

        public IExaminer[] Get(ISession sessionContext, Expression<Func<IExaminer, bool>> predicate = null)
        {
            var result = this.database.SelectedExaminer;

            return Get(predicate, ExaminerBuilder.FromCommonDbExaminer(result));
        }

        /// <summary>
        /// Task.Run moves the synchronous read off the caller's thread, and ConfigureAwait(false)
        /// resumes without the captured context.
        /// </summary>
        public async Task<IExaminer[]> GetAsync(Expression<Func<IExaminer, bool>> predicate = null) =>
            await Task.Run(() => Get(predicate)).ConfigureAwait(false);

        public async Task<IExaminer[]> GetAsync(ISession sessionContext, Expression<Func<IExaminer, bool>> predicate = null) =>
            await Task.Run(() => Get(sessionContext, predicate)).ConfigureAwait(false);


        /// <summary>
        /// The expression is compiled on every call and then run once against the single candidate.
        /// </summary>
        private IExaminer[] Get(Expression<Func<IExaminer, bool>> predicate, IExaminer candidate)
        {
            if (predicate == null)
            {
                return new[] { candidate };
            }

            if (predicate.Compile().Invoke(candidate))
            {
                return new[] { candidate };
            }

            return Array.Empty<IExaminer>();
        }
    }
}
