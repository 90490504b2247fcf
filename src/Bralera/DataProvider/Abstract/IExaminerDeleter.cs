/*
 * Declares synchronous and asynchronous deletion of examiners passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IExaminerDeleter
    {
        void Delete(params IExaminer[] items);
        Task DeleteAsync(params IExaminer[] items);
    }
}
