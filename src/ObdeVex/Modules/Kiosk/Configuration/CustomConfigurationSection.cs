/*
 * Configuration section whose only content is a collection of setting elements.
 */
using System.Configuration;

namespace ObdeVex.Modules.Kiosk.Configuration
{
    public class CustomConfigurationSection :
        ConfigurationSection
    {
        /// <summary>
        /// The empty property name with IsDefaultCollection puts the elements directly inside the
        /// section element, without a wrapper element.
        /// </summary>
        [ConfigurationProperty(@"", IsDefaultCollection = true, IsRequired= true)]
        public CustomConfigurationInstanceCollection Instances
        {
            get { return (CustomConfigurationInstanceCollection)base[@""]; }
            set { base[@""] = value; }
        }
    }
}
