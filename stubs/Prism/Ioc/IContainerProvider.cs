// Stand-in for Prism's container provider (the Prism library is not served here), written from its callers.
// An interface only: the container behind it implements these members.
using System;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        /// <summary>
        /// Returns an instance of the given type as the container's registrations make it.
        /// </summary>
        object Resolve(Type type);
    }
}
