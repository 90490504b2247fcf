/*
 * Checks that services registered as permanent in a Unity-backed Prism container are built once,
 * in registration order, when PermanentServicesResolver is resolved. After that they are shared as
 * singletons. Watcher and Monitor record each construction in the static created list, which the
 * asserts read.
 */
using System;
using System.Collections.Generic;
using Bralera.Common.Tools.Prism.PermanentService;
using Prism.Ioc;
using Prism.Unity;
using Unity;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part017PermanentServiceTests
    {
        private static readonly List<Type> created = new List<Type>();

        public class Watcher { public Watcher() => created.Add(GetType()); }

        public class Monitor { public Monitor() => created.Add(GetType()); }

        [Fact]
        public void ResolverCreatesEachPermanentServiceOnceAsTheSharedSingleton()
        {
            var registry = new UnityContainerExtension(new UnityContainer());
            registry.RegisterPermanent<Watcher>();
            registry.RegisterPermanent(typeof(Monitor));
            // Registering Watcher again adds no second instance; only one Watcher appears below.
            registry.RegisterPermanent<Watcher>();

            registry.Instance.Resolve<PermanentServicesResolver>();

            Assert.Equal(new[] { typeof(Watcher), typeof(Monitor) }, created);
            // Later resolves return the existing instances, so the count stays at 2.
            registry.Instance.Resolve<Watcher>();
            registry.Instance.Resolve<Monitor>();
            Assert.Equal(2, created.Count);
        }
    }
}
