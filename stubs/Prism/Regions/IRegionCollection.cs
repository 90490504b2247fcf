// Stand-in for Prism's IRegionCollection (the Prism library is not served here), written from its callers.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Prism.Regions
{
    /// <summary>
    /// The regions of a region manager. Adding or removing a region raises
    /// <see cref="INotifyCollectionChanged.CollectionChanged"/> with the <see cref="Region"/> as the item.
    /// </summary>
    public interface IRegionCollection : IEnumerable<IRegion>, INotifyCollectionChanged
    {
        /// <summary>The region of that name; throws <see cref="KeyNotFoundException"/> when there is none.</summary>
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);

        /// <summary>Removes the region of that name; false when there was none.</summary>
        bool Remove(string regionName);
    }
}
