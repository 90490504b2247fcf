/*
 * Generic request that holds the array of entities to update.
 */
namespace Bralera.DataProvider.Api.Requests.Generic
{
    public class UpdateRequest<T>
    {
        public T[] Entities { get; set; }
    }
}
