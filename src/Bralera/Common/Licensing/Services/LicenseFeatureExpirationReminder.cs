/*
 * Filters the features by end date, formats the earliest of the kept dates into the localised
 * message and hands the built toast to the notification wrapper. Nothing is shown for an empty set
 * or when no date falls in the range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralera.Common.Licensing.Model;
using Notification.Wpf;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.I18nResources.Properties;

namespace Bralera.Common.Licensing.Services
{
	/// <summary>
	/// Shows one toast when some feature is still licensed today but ends before the threshold,
	/// with the first of those end dates.
	/// </summary>
	public class LicenseFeatureExpirationReminder : ILicenseFeatureExpirationReminder
	{
		private readonly NotificationManagerWrapper notificationManagerWrapper;

		public LicenseFeatureExpirationReminder(NotificationManagerWrapper notificationManagerWrapper)
		{
			this.notificationManagerWrapper = notificationManagerWrapper;
		}

		public void RemindAboutFeaturesSoonToBeExpiredIfNeeded(HashSet<Feature> activeFeatures, DateTime reminderThreshold)
		{
			// Today counts from midnight and the threshold itself is excluded. With a threshold
			// ten days ahead, a feature ending this afternoon or in nine days is kept, while one
			// ending yesterday or exactly at the threshold is not.
			var expiringFeatures = activeFeatures
				.Where(feature => feature.ExpirationDate >= DateTime.Today && feature.ExpirationDate < reminderThreshold)
				.ToList();
			if (expiringFeatures.Count == 0)
			{
				return;
			}

			notificationManagerWrapper.Show(ToastNotificationBuilder.Init()
				.SetTitle(Resources.License_Expiration)
				.SetMessage(string.Format(Resources.Some_features_will_expire_soon_with_date, expiringFeatures.Min(feature => feature.ExpirationDate)))
				.SetNotificationType(NotificationType.Warning)
				.Build());
		}
	}
}
