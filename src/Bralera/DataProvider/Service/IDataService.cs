/*
 * Declares delete, get, insert and update operations, each in a synchronous form and a matching
 * Task-returning async form. Unlike IRepository, T is chosen on each call rather than fixed for
 * the service. Some overloads require T : ITest and take a test-specific request or an ISession.
 * The rest take a generic request, an optional predicate, or the items themselves.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bralera.DataProvider.Api;
using Bralera.DataProvider.Api.Requests.Custom;
using Bralera.DataProvider.Api.Requests.Generic;

namespace Bralera.DataProvider.Service
{
    /// <summary>
    /// This provides all of the methods used to retrieve/alter data from the db
    /// </summary>
    public interface IDataService
    {
        #region Delete
        void Delete<T>(DeleteRequest deleteRequest);
        /// <summary>
        /// Deletes by guid; because of params, callers can pass several guids or none, so a call
        /// with no arguments still compiles.
        /// </summary>
        void Delete<T>(params Guid[] guids);

        Task DeleteAsync<T>(DeleteRequest deleteRequest);
        Task DeleteAsync<T>(params Guid[] guids);
        #endregion

        #region Get
        T[] Get<T>(SearchTestsRequest<T> searchCriteria) where T : ITest;
        /// <summary>
        /// The overloads that take an ISession are limited to ITest types; as with the
        /// unconstrained form, their predicate defaults to null.
        /// </summary>
        T[] Get<T>(ISession session, Expression<Func<T, bool>> predicate = null) where T : ITest;
        /// <summary>
        /// The predicate is optional, so Get&lt;T&gt;() with no argument compiles for any T.
        /// </summary>
        T[] Get<T>(Expression<Func<T, bool>> predicate = null);
        T[] Get<T>(SearchCriteria<T> searchCriteria);

        Task<T[]> GetAsync<T>(SearchTestsRequest<T> searchCriteria) where T : ITest;
        Task<T[]> GetAsync<T>(Expression<Func<T, bool>> predicate = null);
        Task<T[]> GetAsync<T>(SearchCriteria<T> searchCriteria);
        Task<T[]> GetAsync<T>(ISession session, Expression<Func<T, bool>> predicate = null) where T : ITest;
        #endregion

        #region Insert
        T[] Insert<T>(InsertTestsRequest<T> insertRequest) where T : ITest;
        /// <summary>
        /// Insert returns T[] in every overload; the ISession and params forms take the items
        /// directly instead of a request object.
        /// </summary>
        T[] Insert<T>(ISession session, params T[] items) where T : ITest;
        T[] Insert<T>(InsertRequest<T> insertRequest);
        T[] Insert<T>(params T[] items);

        Task<T[]> InsertAsync<T>(InsertTestsRequest<T> insertRequest) where T : ITest;
        Task<T[]> InsertAsync<T>(ISession session, params T[] items) where T : ITest;
        Task<T[]> InsertAsync<T>(InsertRequest<T> insertRequest);
        Task<T[]> InsertAsync<T>(params T[] items);
        #endregion

        #region Update

        /// <summary>
        /// Update returns void, unlike Insert, so callers get no items back from any update
        /// overload.
        /// </summary>
        void Update<T>(ISession session, params T[] items) where T : ITest;
        void Update<T>(UpdateTestsRequest<T> updateRequest) where T : ITest;
        void Update<T>(params T[] items);
        void Update<T>(UpdateRequest<T> updateRequest);

        Task UpdateAsync<T>(ISession session, params T[] items) where T : ITest;
        Task UpdateAsync<T>(UpdateTestsRequest<T> updateRequest) where T : ITest;
        Task UpdateAsync<T>(params T[] items);
        Task UpdateAsync<T>(UpdateRequest<T> updateRequest);
        #endregion
    }
}
