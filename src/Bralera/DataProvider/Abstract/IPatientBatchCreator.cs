/*
 * Inserts one or more patients in a single call, either synchronously or asynchronously.
 */
using Bralera.DataProvider;
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface IPatientBatchCreator
    {
        void Insert(params IPatient[] items);
        Task InsertAsync(params IPatient[] items);
    }
}
