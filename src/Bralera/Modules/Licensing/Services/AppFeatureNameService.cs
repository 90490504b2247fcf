/*
 * Holds a feature name, fixed at construction, that the activation dialog requires a license to
 * grant.
 */
namespace Bralera.Modules.Licensing.Services
{
    public class AppFeatureNameService
    {
        public AppFeatureNameService(string applicationFeatureName)
        {
            ApplicationFeatureName = applicationFeatureName;
        }

        public string ApplicationFeatureName { get; }

    }
}
