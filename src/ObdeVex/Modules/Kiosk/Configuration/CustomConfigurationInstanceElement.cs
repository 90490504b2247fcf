/*
 * Describes one configuration entry with a required name and a required value, both stored in the
 * base class's property bag.
 */
using System.Configuration;

namespace ObdeVex.Modules.Kiosk.Configuration
{
    public class CustomConfigurationInstanceElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }

        /// <summary>
        /// Value is also marked as a key, but the collection indexes entries by Name alone.
        /// </summary>
        [ConfigurationProperty("value", IsKey = true, IsRequired = true)]
        public string Value
        {
            get { return (string)base["value"]; }
            set { base["value"] = value; }
        }
    }
}
