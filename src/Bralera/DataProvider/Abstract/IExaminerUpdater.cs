/*
 * Declares synchronous and asynchronous updating of examiners passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IExaminerUpdater
    {
        void Update(params IExaminer[] items);
        Task UpdateAsync(params IExaminer[] items);
    }
}
