/*
 * Declares a generic repository over a single type T. Each operation comes in a synchronous form
 * and a matching Task-returning async form. Get and Insert return arrays of T, while Delete and
 * Update return nothing.
 */
using System.Threading.Tasks;
using Bralera.DataProvider.Api;
using Bralera.DataProvider.Api.Requests.Generic;

namespace Bralera.DataProvider.Repository
{
    public interface IRepository<T>
    {
        /// <summary>
        /// The search criteria default to null, so Get and GetAsync can be called with no argument.
        /// </summary>
        T[] Get(SearchCriteria<T> searchCriteria = null);
        Task<T[]> GetAsync(SearchCriteria<T> searchCriteria = null);

        void Delete(DeleteRequest deleteRequest);
        Task DeleteAsync(DeleteRequest deleteRequest);

        void Update(UpdateRequest<T> updateRequest);
        Task UpdateAsync(UpdateRequest<T> updateRequest);

        T[] Insert(InsertRequest<T> insertRequest);
        Task<T[]> InsertAsync(InsertRequest<T> insertRequest);
    }
}
