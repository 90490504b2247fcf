using ObdeVex.Common.Tools;

namespace ObdeVex.Common.AudiometryChart.Model
{
    /// <summary>
    /// List of icon sets
    /// </summary>
    public enum IconSets
    {
        /// <summary>
        /// American Speech-Language-Hearing Association
        /// </summary>
        [LocalizedDescription("ASHA", typeof(I18nResources.Properties.Resources))]
        ASHA,
        /// <summary>
        /// Icon set used in Australia
        /// </summary>
        [LocalizedDescription("AU", typeof(I18nResources.Properties.Resources))]
        AU,
        /// <summary>
        /// Icon set used in England
        /// </summary>
        [LocalizedDescription("UK", typeof(I18nResources.Properties.Resources))]
        UK,
        /// <summary>
        /// Icon set used in Hong Kong
        /// </summary>
        [LocalizedDescription("HK", typeof(I18nResources.Properties.Resources))]
        HK,
        /// <summary>
        /// Icon set of the kiosk's audiogram screen
        /// </summary>
        KIOSK
    }
}
