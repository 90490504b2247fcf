/*
 * Declares synchronous and asynchronous insertion of patients passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IPatientCreator
    {
        void Insert(params IPatient[] items);
        Task InsertAsync(params IPatient[] items);
    }
}
