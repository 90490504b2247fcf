/*
 * Declares synchronous and asynchronous reads of custom attribute values that take a selected
 * patient alongside an optional expression filter defaulting to null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICustomAttributeValueReader
    {
        ICustomAttributeValue[] Get(IPatient selectedPatient, Expression<Func<ICustomAttributeValue, bool>> predicate = null);
        Task<ICustomAttributeValue[]> GetAsync(IPatient selectedPatient, Expression<Func<ICustomAttributeValue, bool>> predicate = null);
    }
}
