/*
 * Sets up the kiosk module under Prism, which runs RegisterTypes on each module before
 * OnInitialized. RegisterTypes reads two certificates embedded in the assembly and fills the
 * container with settings, services, parsers, mailbox, PDF and storage types. OnInitialized then
 * uses those registrations: it marks PIN settings changes as secured, pairs popup views with their
 * view models, attaches views to named regions, and resolves two services so they are built at
 * startup. OnInitialized depends on RegisterTypes having run, because both the settings service
 * and the popup controller come from the container.
 */
using Bralera.Common.Services;
using Bralera.Common.Tools.Prism.PermanentService;
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Common.Tools;
using ObdeVex.Common.Tools.Providers;
using ObdeVex.I18nResources;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Mailbox;
using ObdeVex.Mailbox.Interfaces;
using ObdeVex.Mailbox.Mime;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Printing;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.Storage;
using ObdeVex.Modules.Common.Storage.Services;
using ObdeVex.Modules.Common.Tools;
using ObdeVex.Modules.Common.Tools.Security;
using ObdeVex.Modules.Common.Tools.Storage;
using ObdeVex.Modules.Common.Views;
using ObdeVex.Modules.Kiosk.Configuration;
using ObdeVex.Modules.Kiosk.Properties;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.Services.Mailbox;
using ObdeVex.Modules.Kiosk.Services.PresetSettingsServices;
using ObdeVex.Modules.Kiosk.Services.Printing;
using ObdeVex.Modules.Kiosk.Tools;
using ObdeVex.Modules.Kiosk.ViewModels;
using ObdeVex.Modules.Kiosk.ViewModels.Dialog;
using ObdeVex.Modules.Kiosk.ViewModels.PatientForm;
using ObdeVex.Modules.Kiosk.ViewModels.Settings;
using ObdeVex.Modules.Kiosk.Views;
using ObdeVex.Modules.Kiosk.Views.Dialog;
using ObdeVex.Modules.Kiosk.Views.PatientForm;
using ObdeVex.Modules.Kiosk.Views.Settings;
using ObdeVex.Modules.KioskEditor.Services;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System;
using System.IO;
using System.Reflection;
using TeslaIntegration.Connection;

namespace ObdeVex.Modules.Kiosk
{
    public class KioskPrismModule : IModule
    {
        /// <summary>
        /// The PIN flag is set and saved before any popup or region is registered, so it is already
        /// stored when the first kiosk view can appear.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            SetIsPinChangingSecured(containerProvider);
            // Each Register call ties a popup view type to its view model, so the controller can
            // build the pair when that popup is requested.
            IPopupController pupupController = containerProvider.Resolve<IPopupController>();
            pupupController.Register<InformationPopupView, InformationPopupViewModel>();
            pupupController.Register<DecisionPopupView, DecisionPopupViewModel>();
            pupupController.Register<SettingsPINSecureView, SettingsPinSecureViewModel>();
            pupupController.Register<PinExtendedSecureView, PinExtendedSecureViewModel>();
            pupupController.Register<ErrorMessageView, ErrorMessageViewModel>();
            // Region names are matched as plain strings against regions declared in the views, so
            // each name must stay spelled exactly as written here. A view is created only once a
            // region with that name shows up.
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion("ModulePesenter", typeof(HostView));
            regionManager.RegisterViewWithRegion("DefinitionSelectorRegion", typeof(DefinitionSelectorView));
            // Several views can share one region. ContentSettingsRegion receives three views and
            // PdfSettingsAddons four, one of them further down.
            regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(AutoTestSettingsView));
            regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(MailboxSettingsView));
            regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(CalibrationSettingsView));
            regionManager.RegisterViewWithRegion("KioskAppDefinitionsRegion", typeof(KioskAppDefinitionsSettingsView));
            regionManager.RegisterViewWithRegion("NotificationsPresenter", typeof(NotificationsView));
            regionManager.RegisterViewWithRegion("PdfSettingsAddons", typeof(PatientPdfSettingsView));
            regionManager.RegisterViewWithRegion("PdfSettingsAddons", typeof(EmailContentsSettingsView));
            regionManager.RegisterViewWithRegion("PdfSettingsAddons", typeof(OtherPdfSettingsView));
            regionManager.RegisterViewWithRegion("PinExtendedSettingsRegion", typeof(PinInSettingsView));
            regionManager.RegisterViewWithRegion("PdfSettingsAddons", typeof(StoredPrintoutMessagesView));
            regionManager.RegisterViewWithRegion("ExtendedHelpSettingsAddonRegion", typeof(SelectDesignView));
            regionManager.RegisterViewWithRegion("CustomResetTimeSettings", typeof(CustomResetTimeSettingsView));
            // The resolved object is discarded. The call is there only to construct the service
            // now rather than at its first use.
            containerProvider.Resolve<CustomConfigurationManager>();
            // The full namespace picks the kiosk's own GeneralSettingsService rather than any type
            // of the same name from the imported namespaces.
            containerProvider.Resolve<ObdeVex.Modules.Kiosk.Services.GeneralSettingsService>();
        }

        /// <summary>
        /// The two certificate providers are built first because their instances are registered
        /// further down in this method.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            PublicKeyCertificateProvider keyProvider;
            // A manifest resource name is the assembly's default namespace plus the file name. If
            // the name does not match, GetManifestResourceStream returns null and CopyTo then
            // throws.
            using (Stream certStream = asm.GetManifestResourceStream("ObdeVex.Modules.Kiosk.KioskKey.cer"))
            {
                // Unfortunately, we need to copy this stream as it's apparently not seekable.
                using (MemoryStream certMemStream = new MemoryStream())
                {
                    certStream.CopyTo(certMemStream);
                    // ToArray returns the whole written buffer whatever the stream position is, so
                    // the provider receives the complete certificate bytes.
                    keyProvider = new PublicKeyCertificateProvider(certMemStream.ToArray());
                }
            }

            PrivateKeyCertificateProvider dataSignerKeyProvider = null;
            using (Stream certStream = asm.GetManifestResourceStream("ObdeVex.Modules.Kiosk.KioskPFX.pfx"))
            {
                // Unfortunately, we need to copy this stream as it's apparently not seekable.
                using (MemoryStream certMemStream = new MemoryStream())
                {
                    certStream.CopyTo(certMemStream);
                    // Opening the pfx needs the password held in the application settings, so
                    // Settings.Default has to be available this early.
                    dataSignerKeyProvider = new PrivateKeyCertificateProvider(certMemStream.ToArray(), Settings.Default.KioskCertificatePassword);
                }
            }

            // Registering the existing Settings.Default object gives every consumer that same
            // settings instance.
            containerRegistry.RegisterInstance(Settings.Default);
            // These two are named registrations, so consumers select them by "KioskViewProvider"
            // and "AudParser". Register creates a new instance on each resolve, while
            // RegisterSingleton shares one instance per container.
            containerRegistry.Register<IPrintoutViewProvider, KioskPrintoutViewProvider>("KioskViewProvider");
            containerRegistry.Register<IAmpliTestParser, AudiogramParser>("AudParser");
            containerRegistry.RegisterSingleton<AmpliTestLoader>();
            containerRegistry.RegisterSingleton<IViewsProcessingService, ViewsProcessingService>();
            containerRegistry.RegisterSingleton<ICalibraitonSettingsService, CalibraitonSettingsService>();
            containerRegistry.RegisterSingleton<IAutoTestSettingService, PresetAutoTestSettingsService>();
            containerRegistry.RegisterSingleton<IMailboxSettingsService, PresetMailboxSettingsService>();
            containerRegistry.RegisterSingleton<IMailLogFilePathProvider, MailLogFilePathProvider>();
            containerRegistry.RegisterSingleton<IPrintoutSettingsService, PresetPrintoutSettingsService>();
            containerRegistry.RegisterSingleton<IKioskPrintoutSettingsService, PresetKioskPintoutSettingsService>();
            // Because this registration is a singleton, SetIsPinChangingSecured and later
            // consumers share the one settings service object whose flag it sets.
            containerRegistry.RegisterSingleton<IAppSettingsService, PresetAppSettingsService>();
            containerRegistry.RegisterSingleton<SimpleTestResultsCalculator>();
            containerRegistry.Register<IMailboxMessageBuilder, MimeMessageBuilder>();
            containerRegistry.RegisterSingleton<IPatientInformationService, PatientInformationService>();
            containerRegistry.RegisterSingleton<IAppDescryptorService, AppDescryptorService>();
            containerRegistry.RegisterSingleton<SlideViewModelRepository>();
            containerRegistry.RegisterSingleton<DynamicThemeColorsService>();
            containerRegistry.RegisterSingleton<KioskAppDefinitionsService>();
            containerRegistry.RegisterSingleton<JsonSerializerQueue>();
            containerRegistry.RegisterSingleton<PinUpdateService>();
            containerRegistry.RegisterSingleton<KioskPdfRepository>();
            containerRegistry.RegisterSingleton<BeepMailClientService>();
            // The certificate providers are registered under their concrete types, so consumers
            // ask for PublicKeyCertificateProvider or PrivateKeyCertificateProvider directly.
            containerRegistry.RegisterInstance(keyProvider);
            containerRegistry.RegisterInstance(dataSignerKeyProvider);
            containerRegistry.RegisterSingleton<ICustomConfigurationManager, CustomConfigurationManager>();

            containerRegistry.RegisterSingleton<IPatientResponseService, AudiogramPatientResponseService>();
            // The mailbox credentials and settings providers are transient, so each resolve reads
            // from the app settings again and picks up saved changes.
            containerRegistry.Register<IMailboxCredentialsProvider, MailboxCredentialsFromAppSettingsProvider>();
            containerRegistry.Register<IMailboxSettingsProvider, MailboxSettingsFromAppSettingsProvider>();
            containerRegistry.Register<IMailboxMessageBuilder, MimeMessageBuilder>();
            containerRegistry.Register<IMailbox, MimeMailbox>();
            // The monitor is constructed here, once, and every consumer receives this same object.
            containerRegistry.RegisterInstance<FrequencyStepMonitor>(new FrequencyStepMonitor());
            containerRegistry.RegisterSingleton<ITestProgressWatcher, TestProgressWatcher>();
            containerRegistry.Register<IMailboxVerifier, MimeMailboxVerifier>();
            containerRegistry.RegisterSingleton<TestDeviceService>();
            containerRegistry.Register<IProtectPdfSettingsFactory, DefaultProtectPdfSettingsFactory>();
            containerRegistry.Register<IPdfProtector, PdfSharpProtector>();
            // The path is fixed at registration from the process working directory. A process
            // started in directory D looks for definitions in D/Resources/DefaultWorkflows,
            // whatever its executable's location.
            containerRegistry.RegisterInstance(typeof(IDefinitionFilesMainDirectoryProvider), new DefinitionFilesMainDirectoryProvider(Path.Combine(Environment.CurrentDirectory, "Resources", "DefaultWorkflows")));
            // File storage, its settings factory and the limit checker are transient, so each
            // consumer gets a fresh instance.
            containerRegistry.Register<IFileStorage, PdfFileStorage>();
            containerRegistry.Register<IFileStorageSettingsFactory, TeslaFileStorageSettingsFactory>();
            containerRegistry.Register<IStorageLimitChecker, StorageLimitChecker>();
            // A permanent singleton: the start makes it with the other permanent services, so it
            // listens from then on (nothing else resolves it).
            containerRegistry.RegisterPermanent<ResetToDefaultDefinitionRequestWatcher>();
            containerRegistry.RegisterSingleton<PinInSettingProvider>();
            containerRegistry.RegisterSingleton<KioskPrintoutMessageEnqueuer>();
            containerRegistry.RegisterSingleton<KioskPrintoutDataProvider>();
            containerRegistry.RegisterSingleton<KioskStagingTestProvider>();
            // The inactivity watcher is a singleton, so all consumers see the same watcher state.
            containerRegistry.RegisterSingleton<IInactiveUserWatcher, InactiveUserWatcher>();
        }

        /// <summary>
        /// Sets the flag to true and saves it on every module start, so a false value stored
        /// earlier is overwritten each time the application launches.
        /// </summary>
        private void SetIsPinChangingSecured(IContainerProvider containerProvider)
        {
            IAppSettingsService appSetingsService = containerProvider.Resolve<IAppSettingsService>();
            appSetingsService.IsPinSettingsChangingSecured = true;
            appSetingsService.Save();
        }
    }
}
