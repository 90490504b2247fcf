/*
 * Lists the repeat counts a user can pick: none, one to three, or unlimited. Each is shown through
 * a localized description.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.AutoTestTools.Enums
{
    public enum RepeatIfFailCounter
    {
        [LocalizedDescription(nameof(DontRepeat), typeof(Resources))]
        DontRepeat,
        [LocalizedDescription(nameof(One), typeof(Resources))]
        One,
        [LocalizedDescription(nameof(Two), typeof(Resources))]
        Two,
        [LocalizedDescription(nameof(Three), typeof(Resources))]
        Three,
        /// <summary>
        /// The resource key here is InfiniteRepeat, not the member name used as the key by the
        /// other members.
        /// </summary>
        [LocalizedDescription("InfiniteRepeat", typeof(Resources))]
        Infinite
    }
}
