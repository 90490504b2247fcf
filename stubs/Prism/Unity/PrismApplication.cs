// Stand-in for Prism's PrismApplication on the Unity container (the Prism library is not served here),
// written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

namespace Prism.Unity
{
    /// <summary>
    /// A WPF application that starts on a Unity container. On startup it runs, in this order:
    /// <see cref="CreateModuleCatalog"/>, <see cref="RegisterRequiredTypes"/>, <see cref="RegisterTypes"/>,
    /// each catalog module's RegisterTypes (modules are built through the container, in catalog order),
    /// <see cref="CreateShell"/> (the shell gets its view model by convention and the region manager, and
    /// becomes the MainWindow), each module's OnInitialized in catalog order, and <see cref="OnInitialized"/>,
    /// which shows the shell.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        private UnityContainerExtension containerExtension;
        private IModuleCatalog moduleCatalog;

        /// <summary>The application's container; it is also the registry.</summary>
        public IContainerProvider Container => containerExtension;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Initialize();
            OnInitialized();
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        /// <summary>
        /// Registers what the application's parts take from Prism: the module catalog, the event
        /// aggregator (one for the application), the region manager and the dialog service.
        /// </summary>
        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(moduleCatalog);
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterInstance<IRegionManager>(new RegionManager(Container));
            containerRegistry.RegisterInstance<IDialogService>(new DialogService(Container));
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract Window CreateShell();

        /// <summary>Shows the shell.</summary>
        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }

        private void Initialize()
        {
            containerExtension = new UnityContainerExtension(new UnityContainer());
            ViewModelLocator.ViewModelFactory = type => containerExtension.Resolve(type);

            moduleCatalog = CreateModuleCatalog();
            RegisterRequiredTypes(containerExtension);
            RegisterTypes(containerExtension);

            List<IModule> modules = ModuleTypes(moduleCatalog)
                .Select(type => (IModule)containerExtension.Resolve(type))
                .ToList();
            foreach (IModule module in modules)
            {
                module.RegisterTypes(containerExtension);
            }

            Window shell = CreateShell();
            if (shell != null)
            {
                ViewModelLocator.AutowireIfUnset(shell);
                RegionManager.SetRegionManager(shell, containerExtension.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                MainWindow = shell;
            }

            foreach (IModule module in modules)
            {
                module.OnInitialized(containerExtension);
            }
        }

        private static IEnumerable<Type> ModuleTypes(IModuleCatalog catalog)
        {
            if (catalog is ModuleCatalog moduleCatalog)
            {
                return moduleCatalog.ModuleTypes;
            }
            throw new InvalidOperationException("The module catalog must be a ModuleCatalog.");
        }
    }
}
