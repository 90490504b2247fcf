/*
 * Registers a type as a container singleton and adds a PermanentServiceDefinition naming it, which
 * PermanentServicesResolver later takes to create that singleton.
 */
using System;
using Prism.Ioc;

namespace Bralera.Common.Tools.Prism.PermanentService
{
    public static class ContainerRegistryPermanentExtensions
    {
        public static void RegisterPermanent(this IContainerRegistry registry, Type type)
        {
            registry.RegisterSingleton(type, type);

            // Each definition is named by the type's full name, so each distinct type gets its own
            // named entry.
            registry.RegisterInstance(new PermanentServiceDefinition(type), type.FullName);
        }

        public static void RegisterPermanent<T>(this IContainerRegistry registry)
        {
            registry.RegisterSingleton<T, T>();

            registry.RegisterInstance(new PermanentServiceDefinition(typeof(T)), typeof(T).FullName);
        }
    }
}
