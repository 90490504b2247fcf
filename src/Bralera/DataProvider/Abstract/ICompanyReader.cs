/*
 * Declares synchronous and asynchronous reads of companies as arrays, with an optional expression
 * filter that defaults to null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICompanyReader
    {
        ICompany[] Get(Expression<Func<ICompany, bool>> predicate = null);
        Task<ICompany[]> GetAsync(Expression<Func<ICompany, bool>> predicate = null);
    }
}
