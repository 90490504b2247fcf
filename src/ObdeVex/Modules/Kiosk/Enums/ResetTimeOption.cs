/*
 * Idle reset delay choices. The Description attribute holds the delay in seconds as text, for
 * example "120" for HunderedTwentySeconds. Off instead takes its text from the localized
 * resources.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;
using System.ComponentModel;

namespace ObdeVex.Modules.Kiosk.Enums
{
    public enum ResetTimeOption
    {
        [Description("30")]
        ThirtySeconds,
        [Description("60")]
        SixtySeconds,
        [Description("120")]
        HunderedTwentySeconds,
        [Description("180")]
        HunderedEightySeconds,
        [Description("300")]
        ThreeHunderedSeconds,
        [LocalizedDescription("Off", typeof(Resources))]
        Off
    }
}
