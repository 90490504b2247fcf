using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObdeVex.Common.Tools
{
    /// <summary>
    /// Extension methods that operate on observable collections.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Sorts the collection in place by moving its items, so bound views follow each move. The
        /// sort is stable: items the comparison does not order keep their order.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T> comparison)
        {
            var sorted = collection.ToList();
            for (int i = 1; i < sorted.Count; i++)
            {
                var item = sorted[i];
                int j = i - 1;
                while (j >= 0 && comparison(sorted[j], item) > 0)
                {
                    sorted[j + 1] = sorted[j];
                    j--;
                }

                sorted[j + 1] = item;
            }

            for (int i = 0; i < sorted.Count; i++)
            {
                int index = collection.IndexOf(sorted[i]);
                if (index != i)
                {
                    collection.Move(index, i);
                }
            }
        }
    }
}
