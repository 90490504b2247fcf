/*
 * Shows the expiry date of the Cority license feature and offers two actions: checking whether the
 * license has been extended, and continuing to the next view. The check re-activates the license
 * with the product key stored in the current license, then compares the new Cority expiry date
 * with the one captured at construction. Continuing checks the stored API URL and token and
 * navigates to the integration view or to token entry. The user can also turn off the expiry
 * reminder, which is saved in configuration.
 */
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Services.CorityConnection;
using Bralera.Common.Licensing;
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
    internal class LicenseExpirationViewModel : BindableBase
    {
        private readonly CorityConfigurationService configurationService;
        private readonly CorityConnectionWebRequest corityConnectionWebRequest;
        private readonly ICorityUrlProvider corityUrlProvider;
        private readonly LicenseActivator licenseActivator;
        private readonly LicenseProgramDataPathProvider licenseProgramDataPathProvider;
        private readonly LicenseProvider licenseProvider;
        private readonly ProductGuidProvider productGuidProvider;
        private readonly IRegionManager regionManager;
        private readonly ITokenProvider tokenProvider;
        private bool doNotDisplayReminder;
        private string errorStatusMessage;

        private bool isCheckLicenseInProgress;
        private bool isLoadNextRegionInProgress;
        private string reminderMessageResult;
        private string validStatusMessage;

        public LicenseExpirationViewModel(
            LicenseProvider licenseProvider,
            IRegionManager regionManager,
            CorityConfigurationService corityConfigurationService,
            CorityConnectionWebRequest corityConnectionWebRequest,
            ICorityUrlProvider corityUrlProvider,
            ITokenProvider tokenProvider,
            LicenseActivator licenseActivator,
            ProductGuidProvider productGuidProvider,
            LicenseProgramDataPathProvider licenseProgramDataPathProvider)
        {
            this.licenseProvider = licenseProvider;
            this.regionManager = regionManager;
            this.corityConnectionWebRequest = corityConnectionWebRequest;
            this.corityUrlProvider = corityUrlProvider;
            this.tokenProvider = tokenProvider;
            this.licenseActivator = licenseActivator;
            this.productGuidProvider = productGuidProvider;
            this.licenseProgramDataPathProvider = licenseProgramDataPathProvider;
            configurationService = corityConfigurationService;

            InitializeCommand();
            // The date is captured once here; later checks compare against this value and do not
            // update it.
            SetExpringDate();
        }

        public ICommand CheckLicenseCommand { get; private set; }

        public bool DoNotDisplayReminder
        {
            get { return doNotDisplayReminder; }

            set
            {
                if (SetProperty(ref doNotDisplayReminder, value))
                {
                    // The stored setting is the inverse: ticking do-not-display saves false for
                    // the reminder.
                    configurationService.SaveLicenseReminder(!value);
                }
            }
        }

        public string ErrorStatusMessage
        {
            get { return errorStatusMessage; }
            set { SetProperty(ref errorStatusMessage, value); }
        }

        public DateTime? ExpiringDate { get; private set; }

        public bool IsCheckLicenseInProgress
        {
            get { return isCheckLicenseInProgress; }
            set { SetProperty(ref isCheckLicenseInProgress, value); }
        }

        /// <summary>
        /// Backed by isLoadNextRegionInProgress, the flag that OkCommand's can-execute condition
        /// reads.
        /// </summary>
        public bool IsLoadInProgress
        {
            get { return isLoadNextRegionInProgress; }
            set { SetProperty(ref isLoadNextRegionInProgress, value); }
        }

        public ICommand OkCommand { get; private set; }

        public string ReminderMessageResult
        {
            get { return reminderMessageResult; }
            set { SetProperty(ref reminderMessageResult, value); }
        }

        public string ValidStatusMessage
        {
            get { return validStatusMessage; }
            set { SetProperty(ref validStatusMessage, value); }
        }

        private async Task CheckIfLicenseProlonged()
        {
            try
            {
                IsCheckLicenseInProgress = true;
                ValidStatusMessage = null;
                ErrorStatusMessage = null;

                var licenseInfo = licenseProvider.LicenseInfo;

                // With no current license there is no product key to reuse, so the code falls
                // through to the not-extended message.
                if (licenseInfo != null)
                {
                    var productKey = licenseInfo.GetLicenseInfo(LicenseInformationProperties.ProductKey);

                    // Re-activating with the existing key returns a fresh license whose Cority
                    // expiry reflects any extension; ConfigureAwait(false) lets the rest of the
                    // method continue without returning to the captured context.
                    var updatedLicense = await licenseActivator.ActivateLicenseAsync(
                        productKey,
                        licenseProgramDataPathProvider.GetFullPath(),
                        productGuidProvider.GetProductGuid()).ConfigureAwait(false);

                    if (updatedLicense.IsFeatureActive(FeatureNames.Cority, out var _))
                    {
                        var activationDate = updatedLicense.GetFeatureByName(FeatureNames.Cority).ExpirationDate;

                        // An unchanged expiry date means no extension; a null stored date never
                        // matches, so any active feature then counts as extended.
                        if (ExpiringDate.HasValue && ExpiringDate.Value == activationDate)
                        {
                            ErrorStatusMessage = "License has not been extended";
                            return;
                        }

                        // Formats the date as day-month-year separated by dashes.
                        ValidStatusMessage = String.Format("License has been extended to {0:dd-MM-yyyy}", activationDate);
                        return;
                    }
                }

                // Reached when there is no license or when the Cority feature is still inactive
                // after re-activation.
                ErrorStatusMessage = "License has not been extended";
            }
            catch (Exception e)
            {
                // Any exception from activation or the lookups is printed to the console and shown
                // as a generic error.
                Console.WriteLine(e);
                ErrorStatusMessage = "Upsss... something went wrong!";
            }
            finally
            {
                IsCheckLicenseInProgress = false;
            }
        }

        /// <summary>
        /// Both can-execute conditions read the backing fields directly.
        /// </summary>
        private void InitializeCommand()
        {
            CheckLicenseCommand = new DelegateCommand(async () =>
            {
                await CheckIfLicenseProlonged();
            },
            () => !isCheckLicenseInProgress);

            OkCommand = new DelegateCommand(async () =>
            {
                await LoadNextRegion();
            },
            () => !isLoadNextRegionInProgress);
        }

        private async Task LoadNextRegion()
        {
            try
            {
                IsLoadInProgress = true;

                // Same routing as after activation: a working stored URL and token lead to the
                // integration view, otherwise to token entry.
                var connectionResult = await corityConnectionWebRequest.CheckConnectionAsync(corityUrlProvider.ApiUrl, tokenProvider.GetApiToken());
                if (connectionResult.result)
                {
                    regionManager.RequestNavigate("ContentRegion", "CorityIntegrationView");
                }
                else
                {
                    regionManager.RequestNavigate("ContentRegion", "GetApiTokenView");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ErrorStatusMessage = "Upsss... something went wrong!";
            }
            finally
            {
                IsLoadInProgress = false;
            }
        }

        private void SetExpringDate()
        {
            // The value is null when there is no current license.
            ExpiringDate = licenseProvider.LicenseInfo?.GetFeatureByName(FeatureNames.Cority).ExpirationDate;
        }
    }
}
