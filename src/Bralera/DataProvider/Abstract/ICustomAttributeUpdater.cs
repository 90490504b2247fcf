/*
 * Declares synchronous and asynchronous updating of custom attributes passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICustomAttributeUpdater
    {
        void Update(params ICustomAttribute[] items);
        Task UpdateAsync(params ICustomAttribute[] items);
    }
}
