// Stand-in for Prism.Unity's GetContainer extension (the Prism library is not served here), written from its callers.
using System;
using Prism.Ioc;
using Unity;

namespace Prism.Unity
{
    public static class PrismIocExtensions
    {
        /// <summary>
        /// The Unity container behind a provider made by <see cref="UnityContainerExtension"/>.
        /// </summary>
        public static IUnityContainer GetContainer(this IContainerProvider containerProvider)
        {
            if (containerProvider is UnityContainerExtension extension)
            {
                return extension.Instance;
            }
            throw new InvalidOperationException("The container provider does not stand on a Unity container.");
        }

        public static IUnityContainer GetContainer(this IContainerRegistry containerRegistry)
        {
            if (containerRegistry is UnityContainerExtension extension)
            {
                return extension.Instance;
            }
            throw new InvalidOperationException("The container registry does not stand on a Unity container.");
        }
    }
}
