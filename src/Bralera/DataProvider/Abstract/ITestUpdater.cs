/*
 * Declares synchronous and asynchronous updating of tests, each call given one target session
 * alongside them.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ITestUpdater
    {
        void Update(ISession targetSession, params ITest[] items);
        Task UpdateAsync(ISession targetSession, params ITest[] items);
    }
}
