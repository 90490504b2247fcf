/*
 * Declares synchronous and asynchronous reads of departments as arrays, each with an optional
 * expression-tree filter that defaults to null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IDepartmentReader
    {
        IDepartment[] Get(Expression<Func<IDepartment, bool>> predicate = null);
        Task<IDepartment[]> GetAsync(Expression<Func<IDepartment, bool>> predicate = null);
    }
}
