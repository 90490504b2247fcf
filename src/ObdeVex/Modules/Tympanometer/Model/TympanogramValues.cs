/*
 * Which quantity a tympanogram shows; TympTestView assigns only Compliance or YBG.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;
namespace ObdeVex.Modules.Tympanometer.Model
{
    public enum TympanogramValues
    {
        Compliance,
        Admittance,
        Susceptance,
        Conductance,
        YBG
    }
}
