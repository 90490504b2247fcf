/*
 * Declares synchronous and asynchronous reads of custom attributes as arrays, with an optional
 * expression-tree filter that defaults to null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICustomAttributeReader
    {
        ICustomAttribute[] Get(Expression<Func<ICustomAttribute, bool>> predicate = null);
        Task<ICustomAttribute[]> GetAsync(Expression<Func<ICustomAttribute, bool>> predicate = null);
    }
}
