/*
 * Names two feature kinds: unlimited, or limited in time.
 */
namespace Bralera.Common.Licensing.Model
{
    public enum FeatureType
    {
        Unlimited,
        TimeLimited
    }
}
