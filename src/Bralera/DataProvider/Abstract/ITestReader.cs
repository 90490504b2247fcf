/*
 * Declares test reads as arrays, synchronous and asynchronous, with an optional expression filter
 * defaulting to null, plus overloads that also take an owner session.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ITestReader
    {
        ITest[] Get(Expression<Func<ITest, bool>> predicate = null);
        ITest[] Get(ISession owner, Expression<Func<ITest, bool>> predicate = null);
        Task<ITest[]> GetAsync(Expression<Func<ITest, bool>> predicate = null);
        Task<ITest[]> GetAsync(ISession owner, Expression<Func<ITest, bool>> predicate = null);
    }
}
