/*
 * Decides which view to show in "ContentRegion" once the module starts, by checking in order the
 * license, the license expiry reminder and the Cority API connection. OnInitialized resolves its
 * services from the container, tests the connection with the stored API URL and token, and may try
 * to activate the license on the spot. ActivateAsync carries out that activation and is run
 * synchronously from OnInitialized. Each check that fails navigates to its own view and returns,
 * so only one navigation happens per start.
 */
using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Bralera.CorityIntegration.Infrastructure.Providers;
using CorityAPI.Integration.Module.Configuration;
using Bralera.CorityIntegration.Services.CorityConnection;
using ObdeVex.Common.Tools;
using CorityAPI.Integration.Module.Views.Control.CorityIntegration;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Linq;
using System.Threading.Tasks;

namespace CorityAPI.Integration.Module
{
    public partial class CorityIntegrationPrismModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var logger = containerProvider.Resolve<ILogger>();
            var regionManager = containerProvider.Resolve<IRegionManager>();
            var appArgumentsService = containerProvider.Resolve<IApplicationArgumentsService>();
            var tokenProvider = containerProvider.Resolve<ITokenProvider>();
            var urlProvider = containerProvider.Resolve<ICorityUrlProvider>();
            string response = null;
            // The connection is tested before any license check, but its result is only used near
            // the end to choose between the token view and the main view.
            var connected = containerProvider.Resolve<CorityConnectionWebRequest>().CheckConnection(out response, urlProvider.ApiUrl, tokenProvider.GetApiToken());
            var licenseProvider = containerProvider.Resolve<LicenseProvider>();
            var configurationService = containerProvider.Resolve<CorityConfigurationService>();
            var licenseInformation = licenseProvider?.LicenseInfo;
            // Activation is attempted only when a valid license exists but lacks the Cority
            // feature; a missing or invalid license goes straight to the activation view below.
            if (licenseInformation != null && licenseInformation.IsValid && !licenseInformation.IsFeatureActive(FeatureNames.Cority, out var _))
            {
                logger.Log(Bralera.Common.Logging.LogType.Error, "Feature is not active");
                // Blocks on the async activation; the returned license replaces the local copy and
                // is also stored back on the provider.
                licenseInformation = AsyncHelpers.RunSync(() => ActivateAsync(containerProvider, licenseInformation));
                licenseProvider.LicenseInfo = licenseInformation;
                if (licenseInformation.IsValid && licenseInformation.IsFeatureActive(FeatureNames.Cority, out var _))
                {
                    // After a successful activation the license reminder setting is saved as true,
                    // so the expiry check below can show its window.
                    configurationService.SaveLicenseReminder(true);
                }
            }

            // Covers every case that still lacks a valid license with the active Cority feature,
            // whether or not activation was tried above.
            if (licenseInformation == null || !licenseInformation.IsValid || !licenseInformation.IsFeatureActive(FeatureNames.Cority, out var feature))
            {
                regionManager.RequestNavigate("ContentRegion", nameof(LicenseActivationView));
                return;
            }

            if (licenseInformation.IsValid)
            {
                var expiringFeature =
                    licenseInformation.GetFeatureByName(FeatureNames.Cority);
                // A feature that expires within 30 days of now, for example in 20 days, shows the
                // expiration view, but only while the configuration's ShowLicenseReminderWindow
                // flag is on.
                if (expiringFeature.ExpirationDate <= System.DateTime.UtcNow.AddDays(30) &&
                    configurationService.ShowLicenseReminderWindow)
                {
                    regionManager.RequestNavigate("ContentRegion", nameof(LicenseExpirationView));
                    return;
                }
            }

            // The token view is chosen when any start argument contains "GetTokenMode" or when the
            // earlier connection check failed.
            if (appArgumentsService.Arguments.Any(x => x.Contains("GetTokenMode")) || !connected)
            {
                regionManager.RequestNavigate("ContentRegion", nameof(GetApiTokenView));

                return;
            }
       
             regionManager.RequestNavigate("ContentRegion", nameof(CorityIntegrationView));   
        }

        /// <summary>
        /// Activates the license with its product key, the program data path and the product GUID,
        /// each taken from services resolved from the container.
        /// </summary>
        private async Task<LicenseInformation> ActivateAsync(IContainerProvider containerProvider, LicenseInformation licenseInformation)
        {
            var licenseActivator = containerProvider.Resolve<LicenseActivator>();
            var licenseProgramDataPathProvider = containerProvider.Resolve<LicenseProgramDataPathProvider>();
            var guid = containerProvider.Resolve<ProductGuidProvider>();
            // ConfigureAwait(false) lets the continuation run without returning to the captured
            // context, which the blocking call in OnInitialized waits on.
            return await licenseActivator.ActivateLicenseAsync(
                    licenseInformation.GetLicenseInfo(LicenseInformationProperties.ProductKey),
                    licenseProgramDataPathProvider.GetFullPath(),
                    guid.GetProductGuid()).ConfigureAwait(false);
        }
    }
}
