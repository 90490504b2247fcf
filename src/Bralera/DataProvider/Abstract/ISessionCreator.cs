/*
 * Declares synchronous and asynchronous insertion of sessions, each call tied to one given
 * patient.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.Abstract
{
    public interface ISessionCreator
    {
        void Insert(IPatient patient, params ISession[] items);
        Task InsertAsync(IPatient patient, params ISession[] items);
    }
}
