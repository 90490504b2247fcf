using System;

using Bralera.Common.Licensing.Providers;
using Bralera.Modules.Licensing.Services;

using Microsoft.Extensions.Logging;

using Prism.Regions;
using Prism.Services.Dialogs;

namespace Bralera.Modules.Licensing.Logic
{
	/// <summary>
	/// Decides at startup whether the app runs licensed, showing the activation dialog or the
	/// expiry warning as needed.
	/// </summary>
	public class FeatureBasedLicensedAppGuard
	{
		private readonly AppFeatureNameService appFeatureNameService;
		private readonly IDialogService dialogService;

		private readonly LicenseProvider licenseProvider;

		private readonly ILogger<FeatureBasedLicensedAppGuard> logger;
		private readonly IRegionManager regionManager;
		private readonly SettingsService settingsService;

		public FeatureBasedLicensedAppGuard(LicenseProvider licenseProvider,
			ILoggerFactory loggerFactory,
			SettingsService settingsService,
			IDialogService dialogService,
			AppFeatureNameService appFeatureNameService)
		{
			// The logger factory is not null-checked, so a null factory throws here as a
			// NullReferenceException.
			this.logger = loggerFactory.CreateLogger<FeatureBasedLicensedAppGuard>();
			this.settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
			this.dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
			this.appFeatureNameService = appFeatureNameService;
			this.licenseProvider = licenseProvider ?? throw new ArgumentNullException(nameof(licenseProvider));
		}

		/// <summary>
		/// Runs the License Guard and returns whether the app should be licensed or not.
		/// This will typically open the License Activation window for an unlicensed user,
		/// but may also open the License Expiration warning window if the license is about to expire
		/// </summary>
		public bool RunGuardAndGetIsLicensed()
		{
			var licenseInfo = this.licenseProvider.LicenseInfo;

			var isLicensed = false;

			if (licenseInfo != null && licenseInfo.IsValid && licenseInfo.IsFeatureActive(this.appFeatureNameService.ApplicationFeatureName, out _))
			{
				isLicensed = true;
			}

			// If the activation status is on unlicensed, bring up the activation window
			if (licenseInfo == null || !licenseInfo.IsValid || !licenseInfo.IsFeatureActive(this.appFeatureNameService.ApplicationFeatureName, out _))
			{
				this.dialogService.ShowDialog("LicenseActivationView");
			}

			// Read the licence again because the activation dialog may have installed a new one;
			// the checks below use this fresh value.
			licenseInfo = this.licenseProvider.LicenseInfo;

			// If the license is close to expiring, bring up a warning window
			if (licenseInfo != null && licenseInfo.IsValid)
			{
				var expirationDate = licenseInfo.GetFeatureByName(this.appFeatureNameService.ApplicationFeatureName).ExpirationDate;
				// Warns when the feature expires within 30 days of now, including a feature that
				// has already expired, and only when reminders are enabled.
				if (expirationDate <= DateTime.UtcNow.AddDays(30) && this.settingsService.IsLicenseReminderEnabled)
				{
					this.dialogService.ShowDialog("LicenseExpirationView");
				}
			}

			// isLicensed is only ever set to true, so a licence that was valid before the dialog
			// still counts even if the re-read one is not.
			if (licenseInfo != null && licenseInfo.IsValid && licenseInfo.IsFeatureActive(this.appFeatureNameService.ApplicationFeatureName, out _))
			{
				isLicensed = true;
			}

			return isLicensed;
		}
	}
}
