/*
 * Reports whether a params array is null or has no items.
 */
namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    public class TaldeTecOperation
    {
        public bool IsCollectionNullOrEmpty<T>(params T[] items)
        {
            return items == null || items.Length == 0;
        }
    }
}
