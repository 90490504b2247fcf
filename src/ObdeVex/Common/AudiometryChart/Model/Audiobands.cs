using ObdeVex.Common.Tools;

namespace ObdeVex.Common.AudiometryChart.Model
{
    /// <summary>
    /// Indicates which audioband to show in <see cref="AudiometryChart"/>.
    /// </summary>
    public enum Audiobands
    {
        /// <summary>
        /// WHO normatives layer
        /// </summary>
        [LocalizedDescription("WHO", typeof(I18nResources.Properties.Resources))]
        WhoNormativesLayer,

        /// <summary>
        /// BSA normatives layer
        /// </summary>
        [LocalizedDescription("BSA", typeof(I18nResources.Properties.Resources))]
        BsaNormativesLayer,
        /// <summary>
        /// No audiobands (part 009's settings).
        /// </summary>
        None
    }
}
