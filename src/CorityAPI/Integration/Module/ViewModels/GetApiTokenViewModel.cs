/*
 * Lets the user enter the Cority API URL and token, test them, and save them once a connection
 * check passes. The constructor fills both fields from the stored token and URL providers. After a
 * successful save it waits briefly so the success message can be read, then sends the content
 * region either to the Cority integration view or, when the license lacks an active Cority
 * feature, to license activation. CheckToken only tests the connection and stores nothing.
 */
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Services.CorityConnection;
using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Threading.Tasks;

using System.Windows.Input;

namespace CorityAPI.Integration.Module.ViewModels
{
    public class GetApiTokenViewModel : BindableBase
    {
        /// <summary>
        /// Milliseconds to pause before navigating away after a successful save.
        /// </summary>
        private const int MILISECONDS_DELAY_FOR_NOTICING_MESSAGE = 2000;

        private readonly CorityConnectionWebRequest corityConnectionWebRequest;
        private readonly ICorityUrlProvider corityURLProvider;
        private readonly ITokenProvider tokenProvider;
        private string apiToken;
        private bool checkingInProgress;
        private string clientApiUrl;
        private string errorStatusMessage;
        private LicenseProvider licenseProvider;
        private IRegionManager regionManager;
        private bool savingInProgress;
        private string validStatusMessage;

        public GetApiTokenViewModel(
            ICorityUrlProvider corityURLProvider,
            ITokenProvider tokenProvider,
            CorityConnectionWebRequest corityConnectionWebRequest,
            IRegionManager regionManager,
            LicenseProvider licenseProvider)
        {
            this.tokenProvider = tokenProvider;
            this.corityURLProvider = corityURLProvider;
            this.corityConnectionWebRequest = corityConnectionWebRequest;
            this.regionManager = regionManager;
            this.licenseProvider = licenseProvider;

            InitializeCommands();
            GetStoredToken();
            GetStoredClientUrl();
        }

        public string ApiToken
        {
            get { return apiToken; }

            set
            {
                SetProperty(ref apiToken, value);
            }
        }

        public bool CheckingInProgress
        {
            get { return checkingInProgress; }
            set { SetProperty(ref checkingInProgress, value); }
        }

        public ICommand CheckToken { get; set; }

        public string ClientApiUrl
        {
            get { return clientApiUrl; }

            set
            {
                SetProperty(ref clientApiUrl, value);
            }
        }

        public string ErrorStatusMessage
        {
            get { return errorStatusMessage; }
            set { SetProperty(ref errorStatusMessage, value); }
        }

        public ICommand SaveToken { get; set; }

        public bool SavingInProgress
        {
            get { return savingInProgress; }
            set { SetProperty(ref savingInProgress, value); }
        }

        public string ValidStatusMessage
        {
            get { return validStatusMessage; }
            set { SetProperty(ref validStatusMessage, value); }
        }

        private void GetStoredClientUrl()
        {
            ClientApiUrl = corityURLProvider.ApiUrl;
        }

        private void GetStoredToken()
        {
            // Loads the stored token through the property so the bound view shows it.
            ApiToken = tokenProvider.GetApiToken();
        }

        private void InitializeCommands()
        {
            CheckToken = new DelegateCommand(async () =>
            {
                // Both messages are cleared first so that a result from an earlier check does not
                // sit beside the new one.
                CheckingInProgress = true;
                ValidStatusMessage = null;
                ErrorStatusMessage = null;

                // The call returns a success flag and an error text, which is appended to the
                // failure message.
                var (connectionStatus, connectionResponseError) = await corityConnectionWebRequest.CheckConnectionAsync(ClientApiUrl, ApiToken);

                if (connectionStatus)
                {
                    ValidStatusMessage = "Connection is valid";
                }
                else
                {
                    ErrorStatusMessage = "Connection is invalid. " + connectionResponseError;
                }

                CheckingInProgress = false;
            },
            () => !CheckingInProgress);

            // Stores the token and URL only when the connection check succeeds, so values that
            // fail the check are not saved by this command.
            SaveToken = new DelegateCommand(async () =>
            {
                SavingInProgress = true;
                ValidStatusMessage = null;
                ErrorStatusMessage = null;

                var connectionCheckResult = await corityConnectionWebRequest.CheckConnectionAsync(ClientApiUrl, ApiToken);
                if (connectionCheckResult.result)
                {
                    tokenProvider.StoreApiToken(ApiToken);
                    corityURLProvider.SetApiUrl(ClientApiUrl);
                    ValidStatusMessage = "URL API and Token has been successfully saved!";
                }
                else
                {
                    // On failure the busy flag is reset before the early return, because the reset
                    // at the end is skipped.
                    ErrorStatusMessage = "Connection is invalid. " + connectionCheckResult.callResultString;
                    SavingInProgress = false;
                    return;
                }

                // The pause keeps the success message visible before the region changes.
                await Task.Delay(MILISECONDS_DELAY_FOR_NOTICING_MESSAGE);

                // open Cority view when licensed, otherwise the license activation view
                var licenseInfo = licenseProvider.LicenseInfo;
                // Navigation to the integration view needs a license that exists, is valid and has
                // the Cority feature active; a missing or invalid license, or an inactive feature,
                // leads to the activation view.
                if (connectionCheckResult.result && licenseInfo != null && licenseInfo.IsValid && licenseInfo.IsFeatureActive(FeatureNames.Cority, out var _))
                {
                    // "ContentRegion" and the view names must match the names registered with the
                    // Prism region manager.
                    regionManager.RequestNavigate("ContentRegion", "CorityIntegrationView");
                }
                else
                {
                    regionManager.RequestNavigate("ContentRegion", "LicenseActivationView");
                }

                SavingInProgress = false;
            },
            () => !SavingInProgress);
        }
    }
}
