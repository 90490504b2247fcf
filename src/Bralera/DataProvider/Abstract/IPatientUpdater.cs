/*
 * Declares synchronous and asynchronous updating of patients passed as a params array.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IPatientUpdater
    {
        void Update(params IPatient[] items);
        Task UpdateAsync(params IPatient[] items);
    }
}
