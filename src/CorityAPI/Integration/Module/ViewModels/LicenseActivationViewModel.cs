/*
 * Activates a license key entered by the user. When the resulting license enables the Cority
 * feature, it moves on to the Cority integration view or to API token entry, depending on whether
 * the stored URL and token still connect. Activation takes the key together with the license data
 * path and the product GUID from their providers. Failures are shown as status messages built from
 * the license's own message or the expired-feature text, each followed by support contact text.
 */
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Services.CorityConnection;
using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Activation;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using CorityAPI.Integration.Module.Configuration;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Threading.Tasks;

using System.Windows.Input;

namespace CorityAPI.Integration.Module.ViewModels
{
    public class LicenseActivationViewModel : BindableBase
    {
        private const int MILISECONDS_DELAY_FOR_NOTICING_MESSAGE = 2000;

        private readonly CorityConfigurationService corityConfigurationService;
        private readonly CorityConnectionWebRequest corityConnectionWebRequest;
        private readonly ICorityUrlProvider corityUrlProvider;
        private readonly LicenseActivator licenseActivator;
        private readonly LicenseProgramDataPathProvider licenseProgramDataPathProvider;
        private readonly ProductGuidProvider productGuidProvider;

        private readonly IRegionManager regionManager;

        private readonly ITokenProvider tokenProvider;
        private bool activationInProgress;
        private string errorStatusMessage;
        private string key;
        private string validStatusMessage;

        public LicenseActivationViewModel(
            LicenseActivator licenseActivator,
            LicenseProgramDataPathProvider licenseProgramDataPathProvider,
            ProductGuidProvider productGuidProvider,
            IRegionManager regionManager,
            CorityConnectionWebRequest corityConnectionWebRequest,
            ICorityUrlProvider corityUrlProvider,
            ITokenProvider tokenProvider,
            LicenseProvider licenseProvider,
            CorityConfigurationService corityConfigurationService)
        {
            this.licenseActivator = licenseActivator;
            this.licenseProgramDataPathProvider = licenseProgramDataPathProvider;
            this.productGuidProvider = productGuidProvider;
            this.regionManager = regionManager;
            this.corityUrlProvider = corityUrlProvider;
            this.tokenProvider = tokenProvider;
            this.corityConnectionWebRequest = corityConnectionWebRequest;
            this.corityConfigurationService = corityConfigurationService;

            // On opening, a valid license whose Cority feature is inactive shows the
            // expired-feature message at once; a missing provider or license shows nothing.
            var licenseInfo = licenseProvider?.LicenseInfo;
            if (licenseInfo != null && licenseInfo.IsValid && !licenseInfo.IsFeatureActive(FeatureNames.Cority, out var _))
            {
                ErrorStatusMessage = ActivateLicenseMessages.FeatureLicenseExpired +
                    Environment.NewLine + ActivateLicenseMessages.SupportContactMessage;
            }

            ActivateCommand = new DelegateCommand(
                async () =>
                {
                    await ActivationMethod();
                },
                () => !ActivationInProgress);
        }

        /// <summary>
        /// Created once in the constructor and exposed read-only.
        /// </summary>
        public ICommand ActivateCommand { get; }

        public bool ActivationInProgress
        {
            get { return activationInProgress; }
            set { SetProperty(ref activationInProgress, value); }
        }

        public string ErrorStatusMessage
        {
            get { return errorStatusMessage; }
            set { SetProperty(ref errorStatusMessage, value); }
        }

        public string Key
        {
            get { return key; }

            set
            {
                SetProperty(ref key, value);
            }
        }

        public string ValidStatusMessage
        {
            get { return validStatusMessage; }
            set { SetProperty(ref validStatusMessage, value); }
        }

        private async Task ActivationMethod()
        {
            try
            {
                ActivationInProgress = true;
                ValidStatusMessage = null;
                ErrorStatusMessage = null;

                // ConfigureAwait(true) resumes on the captured context, so the property updates
                // below run on the thread that started the command.
                var licenseInformation = await licenseActivator.ActivateLicenseAsync(
                    Key,
                    licenseProgramDataPathProvider.GetFullPath(),
                    productGuidProvider.GetProductGuid()).ConfigureAwait(true);

                // There are three outcomes: valid with Cority active proceeds, valid with Cority
                // inactive reports expiry, and anything else reports the license's own message.
                if (licenseInformation.IsValid && licenseInformation.IsFeatureActive(FeatureNames.Cority, out var _))
                {
                    // Saves the reminder setting as on, the inverse of the do-not-display choice
                    // in the expiration view.
                    corityConfigurationService.SaveLicenseReminder(true);
                    ValidStatusMessage = "License is valid";
                    ActivationInProgress = false;
                    // The delay starts before the connection check and is awaited after it, so
                    // both run together and the message shows for at least two seconds: a
                    // one-second check still waits two seconds in total, and a three-second check
                    // waits three.
                    var pause = Task.Delay(MILISECONDS_DELAY_FOR_NOTICING_MESSAGE);
                    var connectionResult = await corityConnectionWebRequest.CheckConnectionAsync(corityUrlProvider.ApiUrl, tokenProvider.GetApiToken());
                    await pause;
                    // A working stored connection goes straight to the integration view; otherwise
                    // the user must enter a URL and token first.
                    if (connectionResult.result)
                    {
                        regionManager.RequestNavigate("ContentRegion", "CorityIntegrationView");
                    }
                    else
                    {
                        regionManager.RequestNavigate("ContentRegion", "GetApiTokenView");
                    }
                }
                else if (licenseInformation.IsValid && !licenseInformation.IsFeatureActive(FeatureNames.Cority, out var _))
                {
                    ErrorStatusMessage = ActivateLicenseMessages.FeatureLicenseExpired +
                        Environment.NewLine + ActivateLicenseMessages.SupportContactMessage;
                }
                else
                {
                    ErrorStatusMessage = licenseInformation.Message + Environment.NewLine + ActivateLicenseMessages.SupportContactMessage;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only written to the console, so the user sees the cleared
                // messages and no error text.
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // The finally block resets the busy flag on every path, including after the
                // earlier reset on success and after an exception.
                ActivationInProgress = false;
            }
        }
    }
}
