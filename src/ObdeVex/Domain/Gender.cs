/*
 * Lists the gender choices; each value names a key in Resources through which its displayed text
 * is localized.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Domain
{
    public enum Gender
    {
        [LocalizedDescription("Male", typeof(Resources))]
        Male,
        [LocalizedDescription("Female", typeof(Resources))]
        Female,
        [LocalizedDescription("Not_Specified", typeof(Resources))]
        NotSpecified

    }
}
