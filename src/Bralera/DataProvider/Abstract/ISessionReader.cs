/*
 * Declares session reads as arrays, synchronous and asynchronous, either with only an optional
 * expression filter or with a selected patient as well; the filter defaults to null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ISessionReader
    {
        ISession[] Get(Expression<Func<ISession, bool>> predicate = null);
        ISession[] Get(IPatient selectedPatient, Expression<Func<ISession, bool>> predicate = null);
        Task<ISession[]> GetAsync(Expression<Func<ISession, bool>> predicate = null);
        Task<ISession[]> GetAsync(IPatient selectedPatient, Expression<Func<ISession, bool>> predicate = null);
    }
}
