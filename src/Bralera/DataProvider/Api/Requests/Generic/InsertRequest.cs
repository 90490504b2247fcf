/*
 * Generic request that holds the array of entities to insert.
 */
namespace Bralera.DataProvider.Api.Requests.Generic
{
    public class InsertRequest<T>
    {
        public T[] Entities { get; set; }
    }
}
