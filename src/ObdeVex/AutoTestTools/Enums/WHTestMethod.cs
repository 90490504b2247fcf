/*
 * Lists the TwoOfThree and ThreeOfFive methods, which WhMethodResolver turns into counts of total
 * trials and required hits.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.AutoTestTools.Enums
{
    public enum WHTestMethod
    {
        [LocalizedDescription(nameof(TwoOfThree), typeof(Resources))]
        TwoOfThree,
        [LocalizedDescription(nameof(ThreeOfFive), typeof(Resources))]
        ThreeOfFive
    }
}
