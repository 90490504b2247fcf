/*
 * Declares synchronous and asynchronous deletion of companies passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICompanyDeleter
    {
        void Delete(params ICompany[] items);
        Task DeleteAsync(params ICompany[] items);
    }
}
