/*
 * Declares synchronous and asynchronous updating of job titles passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IJobTitleUpdater
    {
        void Update(params IJobTitle[] items);
        Task UpdateAsync(params IJobTitle[] items);
    }
}
