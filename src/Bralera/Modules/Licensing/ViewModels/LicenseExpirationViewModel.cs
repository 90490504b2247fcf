/*
 * Dialog view model that reminds the user that an application feature's licence is expiring. It
 * captures the feature's expiry date once at construction and exposes two commands.
 * CheckLicenseCommand re-runs activation with the current licence's product key, compares the new
 * expiry with the captured date and reports the result through ValidStatusMessage or
 * ErrorStatusMessage. OkCommand raises RequestClose with OK on the dispatcher thread. The
 * IsCheckLicenseInProgress flag is shared by the check, its command's can-execute and
 * CanCloseDialog, so the dialog refuses to close while a check runs.
 */
using System;
using System.Threading.Tasks;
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
    /// <summary>
    /// Reminder dialog for an expiring feature licence. It can re-run activation with the stored
    /// key to detect a prolonged licence and can turn off future reminders.
    /// </summary>
    internal class LicenseExpirationViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Copied from the settings service once, in the constructor, so later changes to that
        /// setting are not seen by an open dialog.
        /// </summary>
        private bool showDontDisplayReminderCheckBox;
        private readonly SettingsService settingsService;
        private readonly LicenseActivator licenseActivator;
        private readonly LicenseProgramDataPathProvider licenseProgramDataPathProvider;
        private readonly AppFeatureNameService appFeatureNameService;
        private readonly LicenseProvider licenseProvider;
        private readonly ProductGuidProvider productGuidProvider;
        private bool doNotDisplayReminder;
        private string errorStatusMessage;
        private bool isCheckLicenseInProgress;
        /// <summary>
        /// Backing field for IsLoadInProgress despite its name; OkCommand's can-execute reads this
        /// field directly.
        /// </summary>
        private bool isLoadNextRegionInProgress;
        private string reminderMessageResult;
        private string validStatusMessage;

        
        public LicenseExpirationViewModel(LicenseProvider licenseProvider,
            SettingsService settingsService, LicenseActivator licenseActivator, ProductGuidProvider productGuidProvider, LicenseProgramDataPathProvider licenseProgramDataPathProvider, AppFeatureNameService appFeatureNameService)
        {
            this.licenseProvider = licenseProvider;
            this.licenseActivator = licenseActivator;
            this.productGuidProvider = productGuidProvider;
            this.licenseProgramDataPathProvider = licenseProgramDataPathProvider;
            this.appFeatureNameService = appFeatureNameService;
            this.settingsService = settingsService;
            Title = Resources.AUX_OHConnectTitle;
            ShowDontDisplayReminderCheckBox = settingsService.ShowDontDisplayReminderCheckBox;
            // Creates both commands; their can-execute delegates read the backing fields rather
            // than the properties.
            InitializeCommand();
            // Must run after the field assignments above, because it reads licenseProvider and
            // appFeatureNameService.
            SetExpringDate();
        }

        public ICommand CheckLicenseCommand
        {
            get;
            private set;
        }

        public bool DoNotDisplayReminder
        {
            get
            {
                return doNotDisplayReminder;
            }
            set
            {
                if (this.SetProperty(ref doNotDisplayReminder, value))
                {
                    // Only a real change reaches the settings, and the stored flag is the inverse
                    // of the checkbox.
                    settingsService.IsLicenseReminderEnabled = !value;
                }
            }
        }

        public string ErrorStatusMessage
        {
            get { return errorStatusMessage; }
            set { SetProperty(ref errorStatusMessage, value); }
        }

        /// <summary>
        /// Set only from the constructor and raises no change notification, so it keeps the date
        /// seen when the dialog opened and serves as the baseline for the extension check.
        /// </summary>
        public DateTime? ExpiringDate
        {
            get;
            private set;
        }

        public bool IsCheckLicenseInProgress
        {
            get { return isCheckLicenseInProgress; }
            set { SetProperty(ref isCheckLicenseInProgress, value); }
        }

        public bool IsLoadInProgress
        {
            get { return isLoadNextRegionInProgress; }
            set { SetProperty(ref isLoadNextRegionInProgress, value); }
        }

        public bool ShowDontDisplayReminderCheckBox
        {
            get { return showDontDisplayReminderCheckBox; }
            set { SetProperty(ref showDontDisplayReminderCheckBox, value); }
        }

        public ICommand OkCommand
        {
            get;
            private set;
        }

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

        public string Title
        {
            get;
            private set;
        }

        /// <summary>
        /// Raised only from LoadNextRegion; when no handler is attached, the null-conditional call
        /// does nothing.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Re-activates with the current product key and compares the feature's new expiration date
        /// with the date captured when the dialog opened.
        /// </summary>
        private async Task CheckIfLicenseProlonged()
        {
            try
            {
                // Both messages are cleared first so a result from an earlier check is not left on
                // screen while the new one runs.
                IsCheckLicenseInProgress = true;
                ValidStatusMessage = null;
                ErrorStatusMessage = null;

                LicenseInformation currentLicense = licenseProvider.LicenseInfo;
                if (currentLicense != null)
                {
                    // Reuses the product key of the licence already loaded, so no key is asked
                    // for. After ConfigureAwait(false) the rest of the method may run on a
                    // thread-pool thread; only bound properties are set after it.
                    LicenseInformation licenseInformation = await licenseActivator.ActivateLicenseAsync(
                        currentLicense.GetLicenseInfo(LicenseInformationProperties.ProductKey), licenseProgramDataPathProvider.GetFullPath(), productGuidProvider.GetProductGuid())
                        .ConfigureAwait(false);

                    // Only this feature's state decides the result; the licence's overall validity
                    // and the out value are not used.
                    var isFeatureActive = licenseInformation.IsFeatureActive(appFeatureNameService.ApplicationFeatureName, out var _);
                    if (isFeatureActive)
                    {
                        // Only equality with the captured date is tested, so any different
                        // returned date, later or earlier, is reported as extended. The message
                        // shows it as day-month-year separated by dashes.
                        var expirationDate = licenseInformation.GetFeatureByName(appFeatureNameService.ApplicationFeatureName).ExpirationDate;
                        // An equal date means the licence server has not extended it. If no date
                        // was captured at open, any active feature counts as extended.
                        if (ExpiringDate.HasValue && ExpiringDate.Value == expirationDate)
                        {
                            ErrorStatusMessage = $"License has not been extended";
                            return;
                        }

                        ValidStatusMessage = $"License has been extended to {expirationDate:dd-MM-yyyy}";
                        return;
                    }
                }

                // Reached when there is no current licence or the feature is inactive after
                // re-activation.
                ErrorStatusMessage = $"License has not been extended";
            }
            catch (Exception exception)
            {
                // Any failure from activation or feature lookup ends here. Details go only to the
                // console and the user sees a generic message.
                Console.WriteLine(exception);
                ErrorStatusMessage = "Upsss... something went wrong!";
            } finally
            {
                // Runs on every path, including the early returns after the status messages, so
                // the busy flag is always cleared.
                IsCheckLicenseInProgress = false;
            }
        }
        private void InitializeCommand()
        {
            // The async lambda runs as a fire-and-forget handler. CheckIfLicenseProlonged catches
            // its own exceptions, so none escape from here.
            CheckLicenseCommand = new DelegateCommand(async () =>
           {
               await CheckIfLicenseProlonged().ConfigureAwait(false);
           },
            () => !isCheckLicenseInProgress);

            OkCommand = new DelegateCommand(async () =>
            {
                await LoadNextRegion().ConfigureAwait(false);
            }, () => !isLoadNextRegionInProgress);
        }

        /// <summary>
        /// Only toggles the busy flag. The finally block always closes the dialog with OK, even
        /// after an error.
        /// </summary>
        private async Task LoadNextRegion()
        {
            try
            {
                // Only this assignment is inside the try. Closing happens in the finally block
                // whatever occurs.
                IsLoadInProgress = true;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                ErrorStatusMessage = "Upsss... something went wrong!";
            }
            finally
            {
                IsLoadInProgress = false;
                // Invoke marshals the close request to the UI thread and waits until the
                // RequestClose handlers have finished.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
                }));
            }
        }

        private void SetExpringDate()
        {
            // Read once in the constructor. A null licence or a missing feature leaves
            // ExpiringDate null.
            ExpiringDate = licenseProvider.LicenseInfo?.GetFeatureByName(appFeatureNameService.ApplicationFeatureName)?.ExpirationDate;
        }

        public bool CanCloseDialog()
        {
            // Prism's dialog service asks this before closing. Only the licence check blocks
            // closing; a pending OK does not.
            return !IsCheckLicenseInProgress;
        }

        public void OnDialogClosed()
        {
        }

        /// <summary>
        /// Dialog parameters are ignored; all state comes from the injected services.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
