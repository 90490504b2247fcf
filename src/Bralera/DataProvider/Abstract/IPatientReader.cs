/*
 * Declares patient reads by optional expression filter, plus a synchronous paged read taking
 * offset, take, a string predicate and named sort directions, returning an int-keyed dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IPatientReader
    {
        IPatient[] Get(Expression<Func<IPatient, bool>> predicate = null);
        Task<IPatient[]> GetAsync(Expression<Func<IPatient, bool>> predicate = null);
        Dictionary<int, IPatient> Get(int offset, int take, string predicate, params (string name, bool asc)[] orders);
    }
}
