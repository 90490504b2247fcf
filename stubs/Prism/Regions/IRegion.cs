// Stand-in for Prism's IRegion (the Prism library is not served here), written from its callers.
namespace Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }

        /// <summary>The views in the region, ordered by their <see cref="ViewSortHintAttribute"/>.</summary>
        IViewsCollection Views { get; }

        /// <summary>Adds a view; adding a view that is already in the region throws.</summary>
        IRegionManager Add(object view);

        /// <summary>Removes a view; removing a view that is not in the region throws.</summary>
        void Remove(object view);

        /// <summary>Makes the view active; in a one-view region the other active view is deactivated.</summary>
        void Activate(object view);
    }
}
