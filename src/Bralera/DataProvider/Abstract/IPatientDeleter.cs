/*
 * Declares synchronous and asynchronous deletion of patients passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IPatientDeleter
    {
        void Delete(params IPatient[] items);
        Task DeleteAsync(params IPatient[] items);
    }
}
