/*
 * Kinds of audiogram test; only Computer and Bekesy carry localized descriptions, which are looked
 * up by resource key.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Model.Audiometry {
    public enum AudiogramTestType {
        [LocalizedDescription( "Computer_Test", typeof( Resources ) )]        Computer,
        [LocalizedDescription( "Bekesy_Test", typeof( Resources ) )]          Bekesy,
        Manual,
        Mixed
    }
}
