// Stand-in for Prism's IContainerProvider (the Prism library is not served here), written from its callers.
using System;

namespace Prism.Ioc
{
    /// <summary>
    /// Resolves registered types. The generic forms are in <see cref="ContainerProviderExtensions"/>.
    /// </summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);

        /// <summary>
        /// Resolves <paramref name="type"/>, giving each constructor parameter of one of the listed
        /// types the listed instance instead of a resolved one.
        /// </summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }
}
