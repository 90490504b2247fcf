/*
 * Declares synchronous and asynchronous deletion of sessions passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ISessionDeleter
    {
        void Delete(params ISession[] items);
        Task DeleteAsync(params ISession[] items);
    }
}
