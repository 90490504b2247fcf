/*
 * Declares synchronous and asynchronous deletion of users passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IUserDeleter
    {
        void Delete(params IUser[] items);
        Task DeleteAsync(params IUser[] items);
    }
}
