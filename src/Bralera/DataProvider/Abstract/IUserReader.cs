/*
 * Declares user reads, synchronous and asynchronous, returning either an array or a single user,
 * each taking an optional expression filter that defaults to null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IUserReader
    {
        IUser[] Get(Expression<Func<IUser, bool>> predicate = null);
        Task<IUser[]> GetAsync(Expression<Func<IUser, bool>> predicate = null);
        IUser GetFirstOrDefault(Expression<Func<IUser, bool>> predicate = null);
        Task<IUser> GetFirstOrDefaultAsync(Expression<Func<IUser, bool>> predicate = null);
    }
}
