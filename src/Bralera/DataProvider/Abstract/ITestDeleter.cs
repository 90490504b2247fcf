/*
 * Declares synchronous and asynchronous deletion of tests passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ITestDeleter
    {
        void Delete(params ITest[] items);
        Task DeleteAsync(params ITest[] items);
    }
}
