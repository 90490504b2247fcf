// Stand-in for Prism's IContainerRegistry (the Prism library is not served here), written from its callers.
using System;

namespace Prism.Ioc
{
    /// <summary>
    /// Registrations made by the application and its modules. The generic forms are in
    /// <see cref="ContainerRegistryExtensions"/>. Registering a type again replaces the earlier
    /// registration.
    /// </summary>
    public interface IContainerRegistry
    {
        /// <summary>Registers an existing instance (null included) under <paramref name="type"/>.</summary>
        IContainerRegistry RegisterInstance(Type type, object instance);

        /// <summary>Registers an existing instance under <paramref name="type"/> and a name.</summary>
        IContainerRegistry RegisterInstance(Type type, object instance, string name);

        /// <summary>Maps <paramref name="from"/> to <paramref name="to"/>, built once and shared.</summary>
        IContainerRegistry RegisterSingleton(Type from, Type to);

        /// <summary>Maps <paramref name="from"/> to <paramref name="to"/>, built anew on each resolve.</summary>
        IContainerRegistry Register(Type from, Type to);

        /// <summary>Named transient mapping; an unnamed resolve does not return it.</summary>
        IContainerRegistry Register(Type from, Type to, string name);

        /// <summary>Transient registration whose instances come from <paramref name="factoryMethod"/>.</summary>
        IContainerRegistry Register(Type type, Func<object> factoryMethod);
    }
}
