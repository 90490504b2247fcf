/*
 * Backs the license settings panel. It shows the current license text, the active feature names,
 * the system ID and a three-part version. It also lets the user reveal an entry area, submit a
 * serial key and hide the area again. Activation hands the key, the license folder path and the
 * product GUID to the activator; a valid result replaces the provider's license, and either
 * outcome shows a toast. SetLicenseName fills the displayed fields from the provider at
 * construction and again on each LicenseChanged callback.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.I18nResources.Properties;
using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Activation;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Bralera.Common.Logging;
using Notification.Wpf;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Linq;
using System.Windows.Input;
using NotificationType = Notification.Wpf.NotificationType;

namespace Bralera.Modules.Licensing.ViewModels
{
    public class LicenseActivationSettingsViewModel : BindableBase
    {
        /// <summary>
        /// License texts of this length or more are stored masked; shorter ones, such as "Basic",
        /// are stored as given.
        /// </summary>
        private const int exceptedLicenseMinLength = 16;
        private const string licenseMask = "-xxxx-xxxx-";
        private ICommand activateCommand;
        private bool activationInProgress;
        private ICommand addCommand;
        private ICommand cancelCommand;
        private string features;
        private bool isActivateContentVisible;
        private string license;
        private ILicenseProvider licenseProvider;
        private string serialKey;
        private string systemId;
        private string version;

        public LicenseActivationSettingsViewModel(LicenseActivator licenseActivator, ILicenseProvider licenseProvider,
            Version assemblyVersion, NotificationManagerWrapper notificationManagerWrapper, LicenseProgramDataPathProvider licensePathProvider, ProductGuidProvider productGuidProvider, ILogger logger)
        {
            AddCommand = new DelegateCommand(() => { IsActivateContentVisible = true; });

            ActivateCommand = new DelegateCommand(async () =>
            {
                ActivationInProgress = true;
                // ConfigureAwait(true) resumes on the captured context, so the property, provider
                // and toast updates after the await run on the UI thread.
                LicenseInformation licenseInformation = await licenseActivator.ActivateLicenseAsync(SerialKey, licensePathProvider.GetFullPath(), productGuidProvider.GetProductGuid()).ConfigureAwait(true);
                if (licenseInformation.IsValid)
                {
                    // SetLicenseName is not called here; the displayed fields change only if the
                    // provider then invokes LicenseChanged.
                    licenseProvider.LicenseInfo = licenseInformation;
                    var toast = ToastNotificationBuilder.Init()
                        .SetTitle(Resources.License)
                        .SetMessage(Resources.License_activated)
                        .SetNotificationType(NotificationType.Information).Build();
                    notificationManagerWrapper.Show(toast);
                } else
                {
                    var toast = ToastNotificationBuilder.Init()
                        .SetTitle(Resources.License)
                        .SetMessage(Resources.License_not_valid)
                        .SetNotificationType(NotificationType.Information).Build();
                    // The activator's message goes only to the log; the toast shows the generic
                    // not-valid text.
                    logger.Log(LogType.Warning, "License is not valid. Message " + licenseInformation.Message);
                    notificationManagerWrapper.Show(toast);
                }
                ActivationInProgress = false;
            }, () => !activationInProgress);

            CancelCommand = new DelegateCommand(() => IsActivateContentVisible = false);

            // License is still null on a new instance, so this always sets "Basic" first.
            // SetLicenseName replaces it only when the provider holds a valid license.
            if (string.IsNullOrEmpty(License))
            {
                License = "Basic";
            }

            if (licenseProvider != null)
            {
                this.licenseProvider = licenseProvider;
                SetLicenseName();
                // += combines with any handler already stored on the provider's Action property,
                // and this class never removes the subscription.
                licenseProvider.LicenseChanged += SetLicenseName;
            }

            Version = $"{assemblyVersion.Major}.{assemblyVersion.Minor}.{assemblyVersion.Build}";
        }

        public ICommand ActivateCommand
        {
            get { return activateCommand; }
            set { SetProperty(ref activateCommand, value); }
        }

        public bool ActivationInProgress
        {
            get { return activationInProgress; }
            set { SetProperty(ref activationInProgress, value); }
        }

        public ICommand AddCommand
        {
            get { return addCommand; }
            set { SetProperty(ref addCommand, value); }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
            set { SetProperty(ref cancelCommand, value); }
        }

        public string Features
        {
            get { return features; }
            set { SetProperty(ref features, value); }
        }

        public bool IsActivateContentVisible
        {
            get { return isActivateContentVisible; }
            set { SetProperty(ref isActivateContentVisible, value); }
        }

        public string License
        {
            get { return license; }
            set
            {
                // A null value takes the else branch, so License can be cleared. A value of 16 or
                // more characters is stored in its masked form rather than as given.
                if (value != null && value.Length >= exceptedLicenseMinLength)
                {
                    SetProperty(ref license, value.Mask(4, 4 , licenseMask));
                }
                else
                {
                    SetProperty(ref license, value);
                }
            }
        }

        public string SerialKey
        {
            get { return serialKey; }
            set { SetProperty(ref serialKey, value); }
        }

        public string SystemId
        {
            get { return systemId; }
            set { SetProperty(ref systemId, value); }
        }

        public string Version
        {
            get { return version; }
            set { SetProperty(ref version, value); }
        }

        private void SetLicenseName()
        {
            LicenseInformation licenseInformation = licenseProvider?.LicenseInfo;
            // A missing or invalid license leaves all three fields at their earlier values, such
            // as the initial "Basic".
            if (licenseInformation != null && licenseInformation.IsValid)
            {
                License = licenseInformation.GetLicenseInfo(LicenseInformationProperties.ProductKey);
                // Joins the feature names with slashes, so features named A, B and C give "A/B/C".
                // The order follows the set's enumeration.
                Features = string.Join("/", licenseInformation.GetAllActiveFeatures().Select(x => x.Name));
                SystemId = licenseInformation.GetLicenseInfo(LicenseInformationProperties.HardwareId);
            }
        }
    }
}
