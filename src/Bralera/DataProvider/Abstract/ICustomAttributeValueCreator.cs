/*
 * Declares synchronous and asynchronous insertion of custom attribute values passed as a params
 * array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICustomAttributeValueCreator
    {
        void Insert(params ICustomAttributeValue[] items);
        Task InsertAsync(params ICustomAttributeValue[] items);
    }
}
