// Stand-in for Prism's INavigationAware (the Prism library is not served here), written from its callers.
namespace Prism.Regions
{
    /// <summary>
    /// Implemented by a view or its DataContext to take part in region navigation.
    /// </summary>
    public interface INavigationAware
    {
        /// <summary>
        /// Asked of a view already in the region whose class has the target's name: true reuses it,
        /// false makes a new one.
        /// </summary>
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        /// <summary>Called on the region's active views before another view is shown.</summary>
        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}
