using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Model
{
    /// <summary>
    /// AmpliVI supports a set of source types for patient test data.
    /// </summary>
    public enum TestSourceType
    {
        /// <summary>
        /// Each value's display text is looked up by key in Resources. The keys do not always match
        /// the member names, for example Download uses "Downloaded".
        /// </summary>
        [LocalizedDescription("AutoTest", typeof(Resources))]
        AutoTest,

        [LocalizedDescription("AutoTest_Edited", typeof(Resources))]
        AutoTest_Edited,

        [LocalizedDescription("BekesyTest", typeof(Resources))]
        Bekesy,

        [LocalizedDescription("BekesyTest_Edited", typeof(Resources))]
        Bekesy_Edited,

        [LocalizedDescription("Downloaded", typeof(Resources))]
        Download,

        [LocalizedDescription("Download_Edited", typeof(Resources))]
        Download_Edited,

        [LocalizedDescription("Manual_Entry", typeof(Resources))]
        Manual_Entry,

        /// <summary>
        /// Temporary is the last value. Appending new ones after it keeps the existing numeric
        /// values stable.
        /// </summary>
        [LocalizedDescription("TemporaryTest", typeof(Resources))]
        Temporary,

        /// <summary>
        /// A test from an Otoscreen screener (part 009's automatic-test screen).
        /// </summary>
        Otoscreen
    }
}
