/*
 * Maps one entry's required name and value attributes onto configuration properties. Both
 * attributes are flagged as keys, but the owning collection keys entries by Name alone.
 */
using System.Configuration;

namespace CorityAPI.Integration.Module.Configuration
{
    public class CorityConfigurationInstanceElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("value", IsKey = true, IsRequired = true)]
        public string Value
        {
            get { return (string)this["value"]; }
            set { this["value"] = value; }
        }
    }
}
