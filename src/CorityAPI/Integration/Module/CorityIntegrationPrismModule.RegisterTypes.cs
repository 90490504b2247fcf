using Bralera.Common.Licensing.Providers;
using Bralera.CorityIntegration.Infrastructure.Providers;
using CorityAPI.Integration.Module.Configuration;
using CorityAPI.Integration.Module.Providers;
using CorityAPI.Integration.Module.ViewModels;
using CorityAPI.Integration.Module.Views.Control.CorityIntegration;
using ObdeVex.Common.Tools;
using ObdeVex.Model.Audiometry;
using Prism.Ioc;

namespace CorityAPI.Integration.Module
{
    public partial class CorityIntegrationPrismModule
    {
        /// <summary>
        /// Registers the module's services and its four ContentRegion views with their view models.
        /// One configuration store, one address and token, one licence and one send service (which
        /// holds the chosen employee and examiner) are shared by every view model. The application
        /// gives ILogger, DiskStorageProvider and IApplicationArgumentsService.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ICustomConfigurationManager, CorityConfigurationManager>();
            containerRegistry.RegisterSingleton<CorityConfigurationService>();
            containerRegistry.RegisterSingleton<ICorityUrlProvider, CorityUrlProvider>();
            containerRegistry.RegisterSingleton<ITokenProvider, CorityTokenProvider>();
            containerRegistry.RegisterSingleton<DateFormatProvider>();
            containerRegistry.RegisterSingleton<SendAudiometryDataService>();
            containerRegistry.Register<IAudiometryTestFromDeviceService, AudiometryTestFromDeviceService>();

            containerRegistry.RegisterSingleton<LicenseProvider>();
            containerRegistry.RegisterSingleton<LicenseActivator>();
            containerRegistry.RegisterSingleton<LicenseProgramDataPathProvider>();
            containerRegistry.RegisterSingleton<ProductGuidProvider>();

            containerRegistry.RegisterForNavigation<LicenseActivationView, LicenseActivationViewModel>();
            containerRegistry.RegisterForNavigation<LicenseExpirationView, LicenseExpirationViewModel>();
            containerRegistry.RegisterForNavigation<GetApiTokenView, GetApiTokenViewModel>();
            containerRegistry.RegisterForNavigation<CorityIntegrationView, CorityIntegrationViewModel>();
        }
    }
}
