/*
 * Declares synchronous and asynchronous deletion of custom attributes passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICustomAttributeDeleter
    {
        void Delete(params ICustomAttribute[] items);
        Task DeleteAsync(params ICustomAttribute[] items);
    }
}
