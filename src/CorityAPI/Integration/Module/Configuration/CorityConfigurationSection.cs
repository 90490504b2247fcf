using System.Configuration;

namespace CorityAPI.Integration.Module.Configuration
{
    /// <summary>
    /// Configuration section holding name/value entries.
    /// </summary>
    public class CorityConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// The empty name with IsDefaultCollection puts the entries directly under the section
        /// element.
        /// </summary>
        [ConfigurationProperty("", IsRequired = true, IsDefaultCollection = true)]
        public CorityConfigurationInstanceCollection Instances
        {
            get { return (CorityConfigurationInstanceCollection)this[""]; }
            set { this[""] = value; }
        }
    }
}
