/*
 * Declares synchronous and asynchronous insertion of departments passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IDepartmentCreator
    {
        void Insert(params IDepartment[] items);
        Task InsertAsync(params IDepartment[] items);
    }
}
