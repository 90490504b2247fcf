using System;
using System.ComponentModel;
using UiStrings = ObdeVex.I18nResources.Properties.Resources;

namespace ObdeVex.Modules.Common.Attributes
{
    /// <summary>
    /// A <see cref="DisplayNameAttribute"/> whose text is looked up by key in the program's UI strings, in
    /// the current UI culture, so property-grid labels follow the selected language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string resourceKey;

        public LocalizedDisplayNameAttribute(string resourceKey)
        {
            this.resourceKey = resourceKey;
        }

        /// <summary>
        /// The localized text, or the key itself when the resources hold no such key.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return UiStrings.ResourceManager.GetString(resourceKey, UiStrings.Culture) ?? resourceKey;
            }
        }
    }
}
