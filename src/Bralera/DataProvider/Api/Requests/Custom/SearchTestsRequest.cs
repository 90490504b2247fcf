/*
 * Test search criteria that add an ISession to the inherited predicate and deleted-entity flag.
 */
namespace Bralera.DataProvider.Api.Requests.Custom
{
    public class SearchTestsRequest<T> : SearchCriteria<T> where T : ITest
    {
        public ISession Session { get; set; }
    }
}
