using Bralera.Common.Licensing.Providers;
using Bralera.Modules.Licensing.Properties;
using Bralera.Modules.Licensing.Providers;
using Bralera.Modules.Licensing.Services;
using Bralera.Modules.Licensing.ViewModels;
using Bralera.Modules.Licensing.Views;
using Prism.Ioc;

namespace Bralera.Modules.Licensing
{
    public partial class LicensingPrismModule
    {
        /// <summary>
        /// Registers the licence services that the licensing views' view models take, and the
        /// activation and expiry dialogs under their class names. The application gives its
        /// AppFeatureNameService, ILogger, NotificationManagerWrapper and Version.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ILicenseProvider, ObdeVexBasicLicenseProvider>();
            containerRegistry.RegisterSingleton<LicenseProvider>();
            containerRegistry.RegisterSingleton<LicenseActivator>();
            containerRegistry.RegisterSingleton<LicenseProgramDataPathProvider>();
            containerRegistry.RegisterSingleton<ProductGuidProvider>();
            containerRegistry.RegisterInstance(new SettingsService(Settings.Default));
            containerRegistry.RegisterDialog<LicenseActivationView, LicenseActivationViewModel>();
            containerRegistry.RegisterDialog<LicenseExpirationView, LicenseExpirationViewModel>();
        }
    }
}
