/*
 * Lists forms of address; each value except None names a Resources key for its localized display
 * text.
 */
using System.ComponentModel;
using ObdeVex.Common.Tools;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Domain
{
    public enum Title
    {
        /// <summary>
        /// None uses the plain Description attribute, so no resource key backs its text.
        /// </summary>
        [Description("")]
        None,
        [LocalizedDescriptionAttribute("Dr", typeof(Resources))]
        Dr,
        [LocalizedDescriptionAttribute("Mr", typeof(Resources))]
        Mr,
        [LocalizedDescriptionAttribute("Mrs", typeof(Resources))]
        Mrs,
        [LocalizedDescriptionAttribute("Miss", typeof(Resources))]
        Miss,
        [LocalizedDescriptionAttribute("Ms", typeof(Resources))]
        Ms
    }
}
