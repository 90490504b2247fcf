/*
 * Lists the outcomes of an instrument verification. Each member has a LocalizedDescription
 * attribute that names a key in the shared Resources type.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace Bralera.Audiometry.StaticData
{
    public enum InstrumentVerificationResult
    {
        [LocalizedDescription("Pass", typeof(Resources))]
        Pass,
        [LocalizedDescription("Refer", typeof(Resources))]
        Refer,
        [LocalizedDescription("Not_Performed", typeof(Resources))]
        NotPerformed
    }
}
