/*
 * Declares synchronous and asynchronous reads of job titles as arrays, with an optional expression
 * filter defaulting to null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IJobTitleReader
    {
        IJobTitle[] Get(Expression<Func<IJobTitle, bool>> predicate = null);
        Task<IJobTitle[]> GetAsync(Expression<Func<IJobTitle, bool>> predicate = null);
    }
}
