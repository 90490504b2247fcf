using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Providers;
using Bralera.Common.Licensing.Services;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Bralera.Common.Services.Abstracts;
using Bralera.Common.Tools.Prism.PermanentService;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.Modules.Licensing;
using Bralera.Modules.Licensing.Logic;
using Bralera.Modules.Licensing.Services;
using Microsoft.Extensions.Logging;
using Obdevex.Common.Popup;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.Modules.Audiometer;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.ViewModels;
using ObdeVex.Modules.Common.Views;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;
using System;
using System.Reflection;
using System.Windows;
using ThemeCustomizator;
using ILogger = Bralera.Common.Logging.ILogger;

namespace ObdeVex.AudiometerApp
{
    /// <summary>
    /// Starts the Audiometer module with Common, licensing and the theme customizer, registered as
    /// the Kiosk application registers Common. Arguments select the database ("Atlas", "Noah", else the built-in one) and
    /// the device ("emulator" for the Tesla stand-in). The licence guard and the expiry checker run
    /// before the shell shows; without a licence the application closes.
    /// </summary>
    public class App : PrismApplication
    {
        /// <summary>
        /// The licence feature of this application.
        /// </summary>
        private const string ApplicationFeatureName = "Audiometer";

        private readonly string[] args;
        private ILogger logger;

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
            catalog.AddModule(typeof(LicensingPrismModule));
            catalog.AddModule(typeof(AudiometerPrismModule));
            catalog.AddModule(typeof(ThemeCustomizatorPrismModule));

            return catalog;
        }

        protected override Window CreateShell()
        {
            return Container.Resolve<ShellWindow>();
        }

        protected override void OnInitialized()
        {
            var guard = new FeatureBasedLicensedAppGuard(Container.Resolve<LicenseProvider>(), Container.Resolve<ILoggerFactory>(),
                Container.Resolve<Bralera.Modules.Licensing.Services.SettingsService>(), Container.Resolve<Prism.Services.Dialogs.IDialogService>(),
                Container.Resolve<AppFeatureNameService>());
            if (!guard.RunGuardAndGetIsLicensed())
            {
                logger.Log(LogType.Warning, "No licence for " + ApplicationFeatureName + "; the application closes.");
                Shutdown();
                return;
            }

            Container.Resolve<LicenseFeatureExpirationChecker>().Run();

            base.OnInitialized();
            // The General page (language, updates and the licence page) joins the modules' settings pages.
            Container.Resolve<IRegionManager>().RegisterViewWithRegion("ContentSettingsRegion", typeof(GeneralSettingsView));
            Container.Resolve<PermanentServicesResolver>();
        }

        protected override void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(this.Container);

            base.RegisterRequiredTypes(containerRegistry);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<IPrintoutSettingsService>(new PrintoutSettingsService(ObdeVex.Modules.Common.Properties.Settings.Default));
            containerRegistry.RegisterInstance(Assembly.GetExecutingAssembly().GetName().Version);

            // The initial culture comes from the saved settings; each change is saved at once.
            var localization = new LocalizationService(typeof(I18nResources.Properties.Resources), ObdeVex.AudiometerApp.Properties.Settings.Default.SelectedCulture,
                value => { ObdeVex.AudiometerApp.Properties.Settings.Default.SelectedCulture = value; ObdeVex.AudiometerApp.Properties.Settings.Default.Save(); });
            var popupController = new PopupController(this.Container);
            popupController.Register<SettingsDialogView, SettingsDialogViewModel>();
            containerRegistry.RegisterInstance<ILocalizationService>(localization);
            containerRegistry.RegisterInstance(new DiskStorageProvider("Bralera Ltd\\Obdevex Audiometer\\"));
            containerRegistry.RegisterInstance<IPopupController>(popupController);

            logger = new Logger("File");
            containerRegistry.RegisterInstance(typeof(ILogger), logger);
            var callingArgs = new ApplicationArgumentsService(args);
            containerRegistry.RegisterInstance<IApplicationArgumentsService>(callingArgs);

            // The patient database as Common expects it: Atlas or Noah by argument, else the
            // built-in database file.
            var databaseProvider = new DatabaseProvider(callingArgs, ObdeVex.Common.DatabaseProviders.ModuleType.Aud, logger, containerRegistry,
                new ConnectionStringProvider(new DatabaseFileLocationProvider()));
            containerRegistry.RegisterInstance<IDatabaseProvider>(databaseProvider);

            // What the licensing module and its checks take from the application.
            containerRegistry.RegisterInstance(new AppFeatureNameService(ApplicationFeatureName));
            containerRegistry.RegisterInstance<ILoggerFactory>(new LoggerFactory());
            containerRegistry.RegisterSingleton<IRestartApplicationService, RestartApplicationService>();
            containerRegistry.RegisterSingleton<ILicenseFeatureExpirationReminder, LicenseFeatureExpirationReminder>();
            containerRegistry.RegisterSingleton<LicenseFeatureExpirationChecker>();
        }

        private void AppExitHandler()
        {
            // Subscribers still have their services while they shut down.
            this.Container.Resolve<IEventAggregator>().GetEvent<OnAppExitBeforeDisposing>().Publish();
            this.Container.GetContainer().Dispose();
        }
    }
}
