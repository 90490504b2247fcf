// Stand-in for Prism's container registry (the Prism library is not served here), written from its callers.
// An interface only: the container behind it implements these members.
using System;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>
        /// Registers <paramref name="to"/> as the one shared instance for <paramref name="from"/>.
        /// </summary>
        void RegisterSingleton(Type from, Type to);

        /// <summary>
        /// Registers <typeparamref name="TTo"/> as the one shared instance for <typeparamref name="TFrom"/>.
        /// </summary>
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        /// Registers the given instance under a name, beside any other named instances of <typeparamref name="T"/>.
        /// </summary>
        void RegisterInstance<T>(T instance, string name);
    }
}
