using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Domain
{
    /// <summary>
    /// Members carry no explicit values, so inserting or reordering them changes the numbers of
    /// existing stored or serialized values.
    /// </summary>
    public enum Ear
    {
        /// <summary>
        /// The label keys differ in case ("left" versus "Both"); each must match a resource key
        /// exactly.
        /// </summary>
        [LocalizedDescription("left", typeof(Resources))]
        Left,
        [LocalizedDescription("right", typeof(Resources))]
        Right,
        [LocalizedDescription("Both", typeof(Resources))]
        Both,
        [LocalizedDescription("None", typeof(Resources))]
        None,
        [LocalizedDescription("Binaural", typeof(Resources))]
        Binaural,
        /// <summary>
        /// The chart of binaural high-frequency readings (part 004).
        /// </summary>
        BinauralHighFrequency,
        /// <summary>
        /// A binaural sound-field speaker, which cannot be chosen as the ear of an audiogram (part
        /// 009).
        /// </summary>
        BinauralSpeaker
    }
}
