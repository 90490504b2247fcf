/*
 * Each passing level's Description attribute holds its number as text, from -10 to 70 in steps of
 * 5. NoLimit instead uses the localized No_Limit resource. The numeric values of the members are
 * positions, not levels: LevelMinus10 is 0 and Level0 is 2.
 */
using ObdeVex.Common.Tools;
using System.ComponentModel;

namespace ObdeVex.Modules.Common.Enums
{
    public enum PassingLevels
    {
        [Description("-10")]LevelMinus10,
        [Description("-5")]LevelMinus5,
        [Description("0")]Level0,
        [Description("5")]Level5,
        [Description("10")]Level10,
        [Description("15")]Level15,
        [Description("20")]Level20,
        [Description("25")]Level25,
        [Description("30")]Level30,
        [Description("35")]Level35,
        [Description("40")]Level40,
        [Description("45")]Level45,
        [Description("50")]Level50,
        [Description("55")]Level55,
        [Description("60")]Level60,
        [Description("65")]Level65,
        [Description("70")]Level70,
        [LocalizedDescription("No_Limit", typeof(ObdeVex.I18nResources.Properties.Resources))]NoLimit
    }
}
