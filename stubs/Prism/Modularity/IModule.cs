// Stand-in for Prism's IModule (the Prism library is not served here), written from its callers.
using Prism.Ioc;

namespace Prism.Modularity
{
    /// <summary>
    /// A module of the application. <see cref="Unity.PrismApplication"/> builds each module of the
    /// catalog through the container, calls every module's <see cref="RegisterTypes"/> in catalog
    /// order, and then, once the shell exists, every module's <see cref="OnInitialized"/> in the
    /// same order.
    /// </summary>
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }
}
