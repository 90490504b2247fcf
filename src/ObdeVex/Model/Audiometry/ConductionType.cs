using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Model.Audiometry {
    /// <summary>
    /// Each value carries a localized short label from the resource file, which is used for
    /// display.
    /// </summary>
    public enum ConductionType {
        [LocalizedDescription( "ConductionType_short_AC", typeof( Resources ) )]  Air,
        [LocalizedDescription( "ConductionType_short_BC", typeof( Resources ) )]  Bone,
        [LocalizedDescription( "ConductionType_short_U", typeof( Resources ) )]  UThreshold,
        [LocalizedDescription( "ConductionType_short_P", typeof( Resources ) )]  Phones,
        [LocalizedDescription( "ConductionType_short_FF", typeof( Resources ) )]  FreeField,
        // Kinds the chart (part 004) places its symbols for.
        NA,
        Impedance,
        // Kinds of part 009's screens: free-field warble-tone sets and speech-in-noise sets.
        Warble,
        SpeechInNoise
    }
}
