/*
 * Declares synchronous and asynchronous updating of companies passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICompanyUpdater
    {
        void Update(params ICompany[] items);
        Task UpdateAsync(params ICompany[] items);
    }
}
