/*
 * Declares synchronous and asynchronous updating of sessions passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ISessionUpdater
    {
        void Update(params ISession[] items);
        Task UpdateAsync(params ISession[] items);
    }
}
