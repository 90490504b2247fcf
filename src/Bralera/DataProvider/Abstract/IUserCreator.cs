/*
 * Declares synchronous and asynchronous insertion of users passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IUserCreator
    {
        void Insert(params IUser[] items);
        Task InsertAsync(params IUser[] items);
    }
}
