/*
 * Declares asynchronous and synchronous updating of users passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IUserUpdater
    {
        Task UpdateAsync(params IUser[] items);
        void Update(params IUser[] items);
    }
}
