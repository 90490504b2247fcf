/*
 * Declares synchronous and asynchronous deletion of departments passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IDepartmentDeleter
    {
        void Delete(params IDepartment[] items);
        Task DeleteAsync(params IDepartment[] items);
    }
}
