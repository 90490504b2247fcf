/*
 * Drives the license activation dialog opened through Prism's dialog service. At construction it
 * shows a feature-expired message when the current license is valid but does not grant the
 * application's feature. Activation sends the key, the license path and the product GUID to the
 * activator and sorts the result into three cases. A valid license with the feature enables the
 * reminder flag, shows success and closes the dialog with OK after a pause. A valid license
 * without the feature shows the expired message, and an invalid one shows the activator's message.
 * The dialog cannot close while activation runs.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using ObdeVex.I18nResources.Properties;
using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Activation;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Bralera.Modules.Licensing.Services;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace Bralera.Modules.Licensing.ViewModels
{
    public class LicenseActivationViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Pause between showing the success message and closing the dialog.
        /// </summary>
        private const int MILISECONDS_DELAY_FOR_NOTICING_MESSAGE = 2000;

        private readonly LicenseActivator licenseActivator;

        private readonly LicenseProgramDataPathProvider licenseProgramDataPathProvider;

        private readonly ProductGuidProvider productGuidProvider;

        private bool activationInProgress;

        private string errorStatusMessage;

        private string key;

        private string validStatusMessage;

        private SettingsService settingsService;

        private readonly AppFeatureNameService appFeatureNameService;

        public LicenseActivationViewModel(LicenseActivator licenseActivator,
            LicenseProgramDataPathProvider licenseProgramDataPathProvider,
            ProductGuidProvider productGuidProvider,
            LicenseProvider licenseProvider,
            SettingsService settingsService,
            AppFeatureNameService appFeatureNameService)
        {
            this.licenseActivator = licenseActivator;
            this.licenseProgramDataPathProvider = licenseProgramDataPathProvider;
            this.productGuidProvider = productGuidProvider;
            this.settingsService = settingsService;
            this.appFeatureNameService = appFeatureNameService;

            LicenseInformation licenseInformation = licenseProvider?.LicenseInfo;
            // The discard drops the found feature; only whether the name is granted matters. A
            // null provider or license skips the check and sets no message.
            if (licenseInformation != null && licenseInformation.IsValid && !licenseInformation.IsFeatureActive(appFeatureNameService.ApplicationFeatureName, out var _))
            {
                ErrorStatusMessage = ActivateLicenseMessages.FeatureLicenseExpired + Environment.NewLine + ActivateLicenseMessages.SupportContactMessage;
            }

            Title = Resources.AUX_OHConnectTitle;
            // CanExecute reads ActivationInProgress. The wrapped method handles all state and
            // catches its own exceptions.
            ActivateCommand = new DelegateCommand(async () =>
            {
                await ActivationMethod().ConfigureAwait(false);
            },
            () => !ActivationInProgress);
        }

        public ICommand ActivateCommand
        {
            get;
        }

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
            set { SetProperty(ref key, value); }
        }

        public string ValidStatusMessage
        {
            get { return validStatusMessage; }
            set { SetProperty(ref validStatusMessage, value); }
        }

        public string Title
        {
            get;
            private set;
        }

        public event Action<IDialogResult> RequestClose;

        private async System.Threading.Tasks.Task ActivationMethod()
        {
            try
            {
                // Both messages are cleared before the call, so a result from an earlier attempt
                // does not stay next to the new one.
                ActivationInProgress = true;
                ValidStatusMessage = null;
                ErrorStatusMessage = null;

                // ConfigureAwait(true) returns to the UI context, so the status properties below
                // are set there.
                LicenseInformation licenseInformation = await licenseActivator.ActivateLicenseAsync(Key, licenseProgramDataPathProvider.GetFullPath(), productGuidProvider.GetProductGuid()).ConfigureAwait(true);
                if (licenseInformation.IsValid && licenseInformation.IsFeatureActive(appFeatureNameService.ApplicationFeatureName, out var _))
                {
                    // Update the license reminder enabled flag
                    settingsService.IsLicenseReminderEnabled = true;

                    ValidStatusMessage = "License is valid";
                    // Cleared before the pause, not only in finally, so CanCloseDialog already
                    // allows closing while the success message is shown.
                    ActivationInProgress = false;

                    // ConfigureAwait(false) may resume off the UI thread, which is why the close
                    // request goes through the application dispatcher.
                    await System.Threading.Tasks.Task.Delay(MILISECONDS_DELAY_FOR_NOTICING_MESSAGE).ConfigureAwait(false);
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
                    }));
                }
                else if (licenseInformation.IsValid && licenseInformation.IsFeatureActive(appFeatureNameService.ApplicationFeatureName, out var _) is false)
                {
                    // A valid license that lacks the application's feature gets the same text as
                    // the constructor's check.
                    ErrorStatusMessage = ActivateLicenseMessages.FeatureLicenseExpired + Environment.NewLine + ActivateLicenseMessages.SupportContactMessage;
                }
                else
                {
                    // An invalid license shows the activator's own message with the support line
                    // appended.
                    ErrorStatusMessage = licenseInformation.Message + Environment.NewLine + ActivateLicenseMessages.SupportContactMessage;
                }
            }
            catch (Exception e)
            {
                // Exceptions only go to the console. Both messages stay empty after the clearing
                // above, so the dialog shows no result.
                Console.WriteLine(e.Message);
            } finally
            {
                // Runs on every path, so an exception never leaves CanCloseDialog returning false.
                ActivationInProgress = false;
            }
        }

        /// <summary>
        /// Prism asks this before closing; returning false during an activation keeps the dialog
        /// open.
        /// </summary>
        public bool CanCloseDialog()
        {
            return !ActivationInProgress;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
