using Bralera.Common.Logging;
using Bralera.Common.Services;
using Obdevex.Common.Popup;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Properties;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.KioskEditor;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using System;
using System.Reflection;
using System.Windows;

namespace ObdeVex.KioskEditorApp
{
    /// <summary>
    /// Starts the kiosk editor: the Common module (settings dialog, popups) and the editor module,
    /// with the registrations of the kiosk's own start. The editor module registers the settings
    /// dialog popup itself, so it is not registered here. The theme customizer's module stays out:
    /// the editor colours the theme from the definition being edited.
    /// </summary>
    public class App : PrismApplication
    {
        private readonly string[] args;

        public App(string[] args)
        {
            this.args = args;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            Exit += (sender, e) => AppExitHandler();
        }

        [STAThread]
        public static void Main(string[] args)
        {
            new App(args).Run();
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            var catalog = (ModuleCatalog)base.CreateModuleCatalog();
            catalog.AddModule(typeof(CommonPrismModule));
            catalog.AddModule(typeof(KioskEditorModule));

            return catalog;
        }

        protected override Window CreateShell()
        {
            return Container.Resolve<ShellWindow>();
        }

        protected override void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(this.Container);
            containerRegistry.RegisterInstance<IDatabaseProvider>(null);

            base.RegisterRequiredTypes(containerRegistry);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<IPrintoutSettingsService>(new PrintoutSettingsService(Settings.Default));
            containerRegistry.RegisterInstance(Assembly.GetExecutingAssembly().GetName().Version);

            // The editor has no language page: the strings follow the system's language.
            containerRegistry.RegisterInstance<ILocalizationService>(new LocalizationService(typeof(I18nResources.Properties.Resources), null, culture => { }));
            containerRegistry.RegisterInstance(new DiskStorageProvider("Bralera Ltd\\Obdevex BEEP\\"));
            containerRegistry.RegisterInstance<IPopupController>(new PopupController(this.Container));

            containerRegistry.RegisterInstance(typeof(ILogger), new Logger("File"));
            containerRegistry.RegisterInstance<IApplicationArgumentsService>(new ApplicationArgumentsService(args));
        }

        private void AppExitHandler()
        {
            // Subscribers (the test device) still have their services while they shut down.
            this.Container.Resolve<IEventAggregator>().GetEvent<OnAppExitBeforeDisposing>().Publish();
            this.Container.GetContainer().Dispose();
        }
    }
}
