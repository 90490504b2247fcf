/*
 * Lists the pre-screen otoscopy states. Each state has a LocalizedDescription resource key, and
 * NotPerformed is the default value, zero.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace Bralera.Audiometry.StaticData
{
    public enum PreScreenOtoscopy
    {
        [LocalizedDescription("Not_Performed", typeof(Resources))]
        NotPerformed,
        /// <summary>
        /// The resource key Normal_hearing differs from the member name Normal.
        /// </summary>
        [LocalizedDescription("Normal_hearing", typeof(Resources))]
        Normal,
        [LocalizedDescription("Abnormal", typeof(Resources))]
        Abnormal
    }
    
}
