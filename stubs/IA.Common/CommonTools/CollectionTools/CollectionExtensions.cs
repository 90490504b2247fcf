// Stand-in for the IA in-house library (not served here): the collection helpers that part 009's
// ToneResultViewModel calls, written from its callers.

using System;
using System.Collections.Generic;
using System.Linq;

namespace IA.Common.CommonTools.CollectionTools
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// Removes each of the items from the collection. The items are taken first, so they may be a
		/// lazy query over the collection itself.
		/// </summary>
		public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items.ToList())
			{
				collection.Remove(item);
			}
		}

		/// <summary>
		/// Runs the action on each item, in order.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
			{
				action(item);
			}
		}
	}
}
