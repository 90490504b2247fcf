using System;
using System.ComponentModel;
using System.Resources;

namespace ObdeVex.Common.Tools
{
    /// <summary>
    /// A <see cref="DescriptionAttribute"/> whose text is looked up by key in the resources of the given
    /// resource type, in the current UI culture, so enum labels follow the selected language.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly ResourceManager resourceManager;
        private readonly string resourceKey;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            this.resourceKey = resourceKey;
            resourceManager = new ResourceManager(resourceType);
        }

        /// <summary>
        /// The localized text, or the key itself when the resources hold no such key.
        /// </summary>
        public override string Description
        {
            get
            {
                return resourceManager.GetString(resourceKey) ?? resourceKey;
            }
        }
    }
}
