/*
 * Declares synchronous and asynchronous insertion of companies passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ICompanyCreator
    {
        void Insert(params ICompany[] items);
        Task InsertAsync(params ICompany[] items);
    }
}
