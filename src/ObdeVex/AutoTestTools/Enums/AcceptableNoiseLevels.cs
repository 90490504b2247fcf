/*
 * Lists the noise ceilings a user can choose, from 40 to 90 in steps of 5, plus Off. Each numbered
 * member carries its value as description text, while Off takes a localized label instead.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;
using System.ComponentModel;

namespace ObdeVex.AutoTestTools.Enums
{
    public enum AcceptableNoiseLevels
    {
        [Description("40")]
        Level40,
        [Description("45")]
        Level45,
        [Description("50")]
        Level50,
        [Description("55")]
        Level55,
        [Description("60")]
        Level60,
        [Description("65")]
        Level65,
        [Description("70")]
        Level70,
        [Description("75")]
        Level75,
        [Description("80")]
        Level80,
        [Description("85")]
        Level85,
        [Description("90")]
        Level90,
        [LocalizedDescription(nameof(Off), typeof(Resources))]
        Off
    }
}
