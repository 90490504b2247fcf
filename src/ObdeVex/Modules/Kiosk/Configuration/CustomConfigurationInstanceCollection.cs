/*
 * Holds name/value configuration entries keyed by name so code can set, read and look them up; the
 * configuration system fills it through CreateNewElement and indexes each entry with
 * GetElementKey.
 */
using System.Configuration;
using System.Linq;

namespace ObdeVex.Modules.Kiosk.Configuration
{
    public class CustomConfigurationInstanceCollection : ConfigurationElementCollection
    {
        public void AddNewElement(string name, string value)
        {
            // Removing the old entry first makes a repeat call with the same name replace its
            // value instead of adding a second entry.
            if (BaseGet(name) != null)
            {
                BaseRemove(name);
            }

            BaseAdd(new CustomConfigurationInstanceElement { Name = name, Value = value });
        }

        public string GetElementValue(string name)
        {
            if (BaseGet(name) is CustomConfigurationInstanceElement element)
            {
                return element.Value;
            }

            // A missing name gives an empty string, not null.
            return string.Empty;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new CustomConfigurationInstanceElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((CustomConfigurationInstanceElement)element).Name;
        }

        public CustomConfigurationInstanceElement this[string elementName]
        {
            get
            {
                // Scans all entries using exact, case-sensitive comparison and returns null when
                // nothing matches.
                return this.OfType<CustomConfigurationInstanceElement>()
                    .FirstOrDefault(item => item.Name == elementName);
            }
        }
    }
}
