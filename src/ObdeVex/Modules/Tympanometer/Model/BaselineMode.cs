/*
 * Five baseline modes, whose ordinal values index the TympSummaries array of multi-mode tests.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;
namespace ObdeVex.Modules.Tympanometer.Model
{
    public enum BaselineMode
    {
        BASELINE_200_SCALAR,
        BASELINE_400_SCALAR,
        BASELINE_200_VECTOR,
        BASELINE_400_VECTOR,
        BASELINE_YBG
    }
}
