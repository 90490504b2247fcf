/*
 * Declares synchronous and asynchronous updating of custom attribute values passed as a params
 * array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICustomAttributeValueUpdater
    {
        void Update(params ICustomAttributeValue[] items);
        Task UpdateAsync(params ICustomAttributeValue[] items);
    }
}
