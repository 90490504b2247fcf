/*
 * Graph options offered for a tympanogram: the five baseline choices plus Admittance, Susceptance
 * and Conductance. Only the scalar, vector and YBG members carry localized descriptions. The
 * mappings in TympTestView and TympTools have no case for the three extra members.
 */
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;
namespace ObdeVex.Modules.Tympanometer.Model
{
    public enum FullBaselineMode
    {
        [LocalizedDescription("Graph_option_Scalar200", typeof(Resources))]
        Scalar200,
        [LocalizedDescription("Graph_option_Scalar400", typeof(Resources))]
        Scalar400,
        [LocalizedDescription("Graph_option_Vector200", typeof(Resources))]
        Vector200,
        [LocalizedDescription("Graph_option_Vector400", typeof(Resources))]
        Vector400,
        Admittance,
        Susceptance,
        Conductance,
        [LocalizedDescription("Graph_option_YBG", typeof(Resources))]
        YBG
    }
}
