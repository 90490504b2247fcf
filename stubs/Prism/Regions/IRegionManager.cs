// Stand-in for Prism's IRegionManager (the Prism library is not served here), written from its callers.
using System;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        /// <summary>The regions created so far, by name.</summary>
        IRegionCollection Regions { get; }

        /// <summary>
        /// Registers a view type for a region name. A view of the type is resolved from the container
        /// and added whenever a region of that name is created, and at once if one exists already.
        /// </summary>
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        /// <summary>
        /// Shows the view named by <paramref name="source"/> (the view's class name, optionally followed
        /// by a query string of navigation parameters) in the region. A failed navigation is traced,
        /// not thrown.
        /// </summary>
        void RequestNavigate(string regionName, Uri source);

        void RequestNavigate(string regionName, string source);
    }
}
