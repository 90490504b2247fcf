/*
 * Reports a fixed set of three features and answers every feature query as active, with no key or
 * device check.
 */
using System;
using System.Collections.Generic;
using Bralera.Common.Licensing.Model;

namespace Bralera.Common.Licensing
{
	public class MockedLicenseInfo : LicenseInformation
	{
		/// <inheritdoc/>
		public override HashSet<Feature> GetAllActiveFeatures()
		{
			return new HashSet<Feature>
			{
				new Feature(FeatureNames.Bekesy),
				new Feature(FeatureNames.NIHL),
				new Feature(FeatureNames.Cority, new DateTime(2022, 12, 31))
			};
		}

		/// <inheritdoc/>
		public override string GetLicenseInfo(string key)
		{
			return "DEBUG";
		}

		/// <inheritdoc/>
		public override bool IsFeatureActive(string featureName, out Feature feature)
		{
			switch (featureName)
			{
				case FeatureNames.Bekesy:
				case FeatureNames.NIHL:
					feature = new Feature(featureName);
					break;
				// Unlisted names fall through to default, so any feature name gets the same expiry
				// date as Cority and the method always returns true.
				case FeatureNames.Cority:
				default:
					feature = new Feature(featureName, new DateTime(2022, 12, 31));
					break;
			}

			return true;
		}
	}
}
