/*
 * Records whether wax was found at pre-screen. Each member has a LocalizedDescription resource
 * key.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace Bralera.Audiometry.StaticData
{
    public enum PreScreenWax
    {
        [LocalizedDescription("No_Wax", typeof(Resources))]
        NoWax,
        [LocalizedDescription("Wax", typeof(Resources))]
        Wax
    }
}
