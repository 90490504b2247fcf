// Part of the Prism stand-in (the Prism library is not served here), written from its callers: the regions of a region manager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Prism.Regions
{
    internal sealed class RegionCollection : IRegionCollection
    {
        private readonly List<IRegion> regions = new List<IRegion>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public IRegion this[string regionName]
        {
            get
            {
                IRegion region = Find(regionName);
                if (region == null)
                {
                    throw new KeyNotFoundException("The region manager has no region named '" + regionName + "'.");
                }
                return region;
            }
        }

        /// <summary>Adds a region; a second region of the same name is refused.</summary>
        public void Add(IRegion region)
        {
            // A null region fails here with NullReferenceException, where Prism's collection
            // throws ArgumentNullException; Prism also sets the added region's RegionManager,
            // which this stub never does.
            if (ContainsRegionWithName(region.Name))
            {
                throw new InvalidOperationException("A region named '" + region.Name + "' is already registered with the region manager.");
            }
            regions.Add(region);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, region, regions.Count - 1));
        }

        public bool ContainsRegionWithName(string regionName)
        {
            return Find(regionName) != null;
        }

        public bool Remove(string regionName)
        {
            IRegion region = Find(regionName);
            if (region == null)
            {
                return false;
            }
            int index = regions.IndexOf(region);
            regions.RemoveAt(index);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, region, index));
            return true;
        }

        public IEnumerator<IRegion> GetEnumerator()
        {
            return regions.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IRegion Find(string regionName)
        {
            return regions.FirstOrDefault(r => string.Equals(r.Name, regionName, StringComparison.Ordinal));
        }
    }
}
