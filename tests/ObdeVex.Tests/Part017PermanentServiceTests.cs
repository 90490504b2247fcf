using System;
using System.Collections.Generic;
using Bralera.Common.Tools.Prism.PermanentService;
using Prism.Ioc;
using Unity;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part017PermanentServiceTests
    {
        /// <summary>Test helper: the Prism container interfaces over the Unity container, as the program's container gives them.</summary>
        private class UnityContainerRegistry : IContainerRegistry, IContainerProvider
        {
            public readonly IUnityContainer Container = new UnityContainer();

            public UnityContainerRegistry() => Container.RegisterInstance<IContainerProvider>(this);

            public void RegisterSingleton(Type from, Type to) => Container.RegisterSingleton(from, to);

            public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom => Container.RegisterSingleton<TFrom, TTo>();

            public void RegisterInstance<T>(T instance, string name) => Container.RegisterInstance(name, instance);

            public object Resolve(Type type) => Container.Resolve(type);
        }

        private static readonly List<Type> created = new List<Type>();

        public class Watcher { public Watcher() => created.Add(GetType()); }

        public class Monitor { public Monitor() => created.Add(GetType()); }

        [Fact]
        public void ResolverCreatesEachPermanentServiceOnceAsTheSharedSingleton()
        {
            var registry = new UnityContainerRegistry();
            registry.RegisterPermanent<Watcher>();
            registry.RegisterPermanent(typeof(Monitor));
            registry.RegisterPermanent<Watcher>();

            registry.Container.Resolve<PermanentServicesResolver>();

            Assert.Equal(new[] { typeof(Watcher), typeof(Monitor) }, created);
            registry.Container.Resolve<Watcher>();
            registry.Container.Resolve<Monitor>();
            Assert.Equal(2, created.Count);
        }
    }
}
