/*
 * Declares synchronous and asynchronous deletion of custom attribute values passed as a params
 * array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICustomAttributeValueDeleter
    {
        void Delete(params ICustomAttributeValue[] items);
        Task DeleteAsync(params ICustomAttributeValue[] items);
    }
}
