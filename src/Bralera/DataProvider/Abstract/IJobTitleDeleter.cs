/*
 * Declares synchronous and asynchronous deletion of job titles passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IJobTitleDeleter
    {
        void Delete(params IJobTitle[] items);
        Task DeleteAsync(params IJobTitle[] items);
    }
}
