using Bralera.Common.Logging;
using Bralera.Common.Services;
using CorityAPI.Integration.Module;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using System;
using System.Windows;

namespace CorityAPI.Integration.App
{
    /// <summary>
    /// Starts the Cority module on its own: the shell holds ContentRegion, which the module fills
    /// with its first view (licence activation, expiry reminder, token entry or the integration
    /// view). The application gives what the module takes but does not register.
    /// </summary>
    public class App : PrismApplication
    {
        private readonly string[] args;

        public App(string[] args)
        {
            this.args = args;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            new App(args).Run();
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            var catalog = (ModuleCatalog)base.CreateModuleCatalog();
            catalog.AddModule(typeof(CorityIntegrationPrismModule));

            return catalog;
        }

        protected override Window CreateShell()
        {
            return Container.Resolve<ShellWindow>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<ILogger>(new Logger("File"));
            containerRegistry.RegisterInstance(new DiskStorageProvider("Bralera Ltd\\OH Connect for Cority\\"));
            containerRegistry.RegisterInstance<IApplicationArgumentsService>(new ApplicationArgumentsService(args));
        }
    }
}
