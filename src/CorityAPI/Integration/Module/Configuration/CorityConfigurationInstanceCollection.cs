/*
 * Holds the name/value entries of one configuration section, keyed by Name through GetElementKey,
 * so BaseGet, BaseRemove and BaseAdd all match entries on that name. Writes replace any existing
 * entry, and reads of an absent name give an empty string.
 */
using System.Configuration;
using System.Linq;

namespace CorityAPI.Integration.Module.Configuration
{
    public class CorityConfigurationInstanceCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Scans every entry with LINQ and returns the first whose Name matches exactly, or null
        /// when none does.
        /// </summary>
        public CorityConfigurationInstanceElement this[string elementName] => this.OfType<CorityConfigurationInstanceElement>()
                .FirstOrDefault(item => item.Name == elementName);

        public void AddNewElement(string name, string value)
        {
            // The old entry is removed before the new one is added, so a name already present ends
            // up holding only the new value.
            if (BaseGet(name) != null)
            {
                BaseRemove(name);
            }

            BaseAdd(new CorityConfigurationInstanceElement()
            {
                Name = name,
                Value = value,
            });
        }

        public string GetElementValue(string name)
        {
            // An absent name yields string.Empty rather than null, so callers can parse the result
            // directly.
            if (!(BaseGet(name) is CorityConfigurationInstanceElement element))
            {
                return string.Empty;
            }

            return element.Value;
        }

        protected override ConfigurationElement CreateNewElement() => new CorityConfigurationInstanceElement();

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((CorityConfigurationInstanceElement)element).Name;
        }
    }
}
