/*
 * A fixed basic-tier license. It reports three features, built once in the constructor, and gives
 * the text "Basic" for any requested key.
 */
using System.Collections.Generic;
using System.Linq;
using Bralera.Common.Licensing.Model;

namespace Bralera.Modules.Licensing
{
    public class ObdeVexBasicLicenseInformation : LicenseInformation
    {
        private HashSet<Feature> features;

        public ObdeVexBasicLicenseInformation()
        {
            features = new HashSet<Feature>
            {
                    new Feature(FeatureNames.Bekesy, default),
                    new Feature(FeatureNames.NIHL, default),
                    new Feature(FeatureNames.PHL, default)
            };
        }
        public override HashSet<Feature> GetAllActiveFeatures()
        {
           // Returns the stored set itself, not a copy, so a caller that modifies it changes this
           // license's features.
           return features;
        }

        public override string GetLicenseInfo(string key)
        {
            return "Basic";
        }

        public override bool IsFeatureActive(string featureName, out Feature feature)
        {
            // Looks up the feature by exact name. An unknown name leaves feature null and returns
            // false.
            feature = features.FirstOrDefault(x => x.Name == featureName);
            return feature != null;
        }
    }
}
