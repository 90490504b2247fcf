/*
 * Offers two step sizes, db5 and db10, each labelled through a localized resource key.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.AutoTestTools.Enums
{
    public enum StepLevel
    {
        [LocalizedDescription("Db5", typeof(Resources))]
        db5,
        [LocalizedDescription("Db10", typeof(Resources))]
        db10
    }
}
