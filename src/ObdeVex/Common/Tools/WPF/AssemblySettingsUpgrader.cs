/*
 * Scans every assembly loaded in the current application domain for settings classes derived from
 * ApplicationSettingsBase. For each one that exposes a settings-typed property, it carries stored
 * values forward from a previous application version, rereads them and saves them. Only assemblies
 * already loaded when the method runs are visited.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace ObdeVex.Common.Tools.WPF
{
    public class AssemblySettingsUpgrader
    {
        /// <summary>
        /// Upgrades all assemblies settings.
        /// </summary>
        public static void UpgradeAssembliesSettings()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                Type[] loadedTypes;
                try
                {
                    loadedTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // When some types fail to load, GetTypes throws and the exception's Types
                    // array holds null for each failed type, so the nulls are dropped and the
                    // loadable types are still scanned.
                    loadedTypes = ex.Types.Where(e => e != null).ToArray();
                }

                foreach (var type in loadedTypes)
                {
                    if (typeof(ApplicationSettingsBase).IsAssignableFrom(type))
                    {
                        // Takes the first public property whose type is itself a settings type,
                        // such as a generated Default property; it is read below with a null
                        // target, so it is expected to be static.
                        var settingProperty = type.GetProperties().FirstOrDefault(prop => typeof(ApplicationSettingsBase).IsAssignableFrom(prop.PropertyType));
                        if (settingProperty != null)
                        {
                            var settings = settingProperty.GetValue(null, null) as ApplicationSettingsBase;
                            if (settings != null)
                            {
                                // Upgrade copies values saved by the previous version, Reload then
                                // refreshes the in-memory values from storage, and Save persists
                                // them.
                                settings.Upgrade();
                                settings.Reload();
                                settings.Save();
                            }
                        }
                    }
                }
            }
        }
    }
}
