/*
 * Declares synchronous and asynchronous insertion of tests, each call given one target session.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ITestCreator
    {
        void Insert(ISession targetSession, params ITest[] items);
        Task InsertAsync(ISession targetSession, params ITest[] items);
    }
}
