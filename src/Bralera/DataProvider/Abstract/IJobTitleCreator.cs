/*
 * Declares synchronous and asynchronous insertion of job titles passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IJobTitleCreator
    {
        void Insert(params IJobTitle[] items);
        Task InsertAsync(params IJobTitle[] items);
    }
}
