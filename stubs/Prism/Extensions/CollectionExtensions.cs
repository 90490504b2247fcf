// Stand-in for Prism.Core's collection extension (the Prism library is not served here), written from its callers.
using System.Collections.Generic;

namespace System.Collections.ObjectModel
{
    /// <summary>
    /// Prism's extension for adding many items to a collection.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one at the end, in their order; an observable collection raises a
        /// change for each.
        /// </summary>
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
    }
}
