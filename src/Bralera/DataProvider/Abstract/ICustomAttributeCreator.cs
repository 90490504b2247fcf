/*
 * Declares synchronous and asynchronous insertion of custom attributes passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICustomAttributeCreator
    {
        void Insert(params ICustomAttribute[] items);
        Task InsertAsync(params ICustomAttribute[] items);
    }
}
