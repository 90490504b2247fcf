/*
 * Declares one operation that reminds about active features nearing expiry, given the set of
 * features and a cut-off time.
 */
using System;
using System.Collections.Generic;
using Bralera.Common.Licensing.Model;

namespace Bralera.Common.Licensing.Services
{
	public interface ILicenseFeatureExpirationReminder
	{
		void RemindAboutFeaturesSoonToBeExpiredIfNeeded(HashSet<Feature> activeFeatures, DateTime reminderThreshold);
	}
}
