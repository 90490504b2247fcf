/*
 * Declares synchronous and asynchronous updating of departments passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IDepartmentUpdater
    {
        void Update(params IDepartment[] items);
        Task UpdateAsync(params IDepartment[] items);
    }
}
