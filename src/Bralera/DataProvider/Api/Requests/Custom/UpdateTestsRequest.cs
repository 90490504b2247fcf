/*
 * Update request for tests that carries an ISession alongside the inherited Entities array.
 */
using Bralera.DataProvider.Api.Requests.Generic;

namespace Bralera.DataProvider.Api.Requests.Custom
{
    public class UpdateTestsRequest<T> : UpdateRequest<T> where T : ITest
    {
        public ISession Session { get; set; }
    }
}
