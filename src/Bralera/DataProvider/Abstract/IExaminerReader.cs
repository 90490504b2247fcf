/*
 * Declares reads of examiners as arrays, synchronous and asynchronous, each with an optional
 * expression filter defaulting to null; a second pair of overloads also takes a session as
 * context.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IExaminerReader
    {
        IExaminer[] Get(Expression<Func<IExaminer, bool>> predicate = null);
        Task<IExaminer[]> GetAsync(Expression<Func<IExaminer, bool>> predicate = null);

        IExaminer[] Get(ISession sessionContext, Expression<Func<IExaminer, bool>> predicate = null);
        Task<IExaminer[]> GetAsync(ISession sessionContext, Expression<Func<IExaminer, bool>> predicate = null);

    }
}
