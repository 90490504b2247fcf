using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CorityAPI.Integration.Module
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one at the end, in their order.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
