/*
 * Declares synchronous and asynchronous insertion of examiners passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IExaminerCreator
    {
        void Insert(params IExaminer[] items);
        Task InsertAsync(params IExaminer[] items);
    }
}
