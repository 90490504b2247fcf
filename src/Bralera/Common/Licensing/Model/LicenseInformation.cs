using System.Collections.Generic;
using System.Linq;

namespace Bralera.Common.Licensing.Model
{
	/// <summary>
	/// A feature licence: whether it is valid, why not, and the features it turns on. Derived
	/// licences name their features; a licence made with a message is an invalid one with none.
	/// </summary>
	public class LicenseInformation
	{
		/// <summary>
		/// A valid licence whose features the derived class gives.
		/// </summary>
		protected LicenseInformation()
		{
			IsValid = true;
		}

		/// <summary>
		/// An invalid licence, with the reason to show the user.
		/// </summary>
		public LicenseInformation(string message)
		{
			IsValid = false;
			Message = message;
		}

		public bool IsValid { get; }

		public string Message { get; }

		public virtual HashSet<Feature> GetAllActiveFeatures()
		{
			return new HashSet<Feature>();
		}

		/// <summary>
		/// Reads one value of the licence, keyed by a field of <see cref="LicenseInformationProperties"/>.
		/// </summary>
		public virtual string GetLicenseInfo(string key)
		{
			return null;
		}

		public virtual bool IsFeatureActive(string featureName, out Feature feature)
		{
			feature = GetFeatureByName(featureName);
			return feature != null;
		}

		/// <summary>
		/// The active feature of this name, or null.
		/// </summary>
		public Feature GetFeatureByName(string featureName)
		{
			return GetAllActiveFeatures().FirstOrDefault(feature => feature.Name == featureName);
		}
	}
}
