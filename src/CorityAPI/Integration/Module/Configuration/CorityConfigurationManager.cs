/*
 * Reads and writes settings in a Configuration.config file under the disk storage path, seeding
 * the file from an embedded initial resource when it is missing. Every public method first calls
 * GetData, which reopens the file and loads the named section of the userSettings group into the
 * shared fields config, section and collection. The method then reads or changes that loaded
 * state, and the write methods call config.Save to persist it. Encrypt and Decrypt switch Windows
 * DPAPI protection of a whole section on or off.
 */
using System.Configuration;
using System.IO;
using CorityAPI.Integration.Module.Properties;
using ObdeVex.Common.Tools;
using Bralera.Common.Services;

namespace CorityAPI.Integration.Module.Configuration
{
    internal class CorityConfigurationManager : ICustomConfigurationManager
    {
        /// <summary>
        /// These fields are overwritten by each GetData call and describe only the most recently
        /// loaded section.
        /// </summary>
        private CorityConfigurationInstanceCollection collection;
        private System.Configuration.Configuration config;
        private CorityConfigurationSection section;

        private readonly DiskStorageProvider diskStorageProvider;
        public CorityConfigurationManager(DiskStorageProvider diskStorageProvider)
        {
            this.diskStorageProvider = diskStorageProvider;
        }

        public void Decrypt(string sectionName)
        {
            GetData(sectionName);
            // Requires sectionName to be declared in the userSettings group of the file.
            if (section.SectionInformation.IsProtected)
            {
                section.SectionInformation.UnprotectSection();
            }

            // Saves even when the section was already unprotected.
            config.Save();
        }

        public void Encrypt(string sectionName)
        {
            GetData(sectionName);
            if (!section.SectionInformation.IsProtected)
            {
                // Uses the DPAPI provider, so the encrypted section can be read back only on the
                // same machine or by the same account, depending on the key scope DPAPI applies.
                section.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
            }

            config.Save();
        }

        public string GetSetting(string sectionName, string name)
        {
            GetData(sectionName);

            return collection.GetElementValue(name);
        }

        public void SetSetting(string sectionName, string name, string value)
        {
            GetData(sectionName);

            collection.AddNewElement(name, value);
            config.Save();
        }

        private void GetData(string sectionName)
        {
            var configFile = new ExeConfigurationFileMap();

            var settingLocation = Path.Combine(diskStorageProvider.StoragePath, "Configuration");
            var configFileName = Path.Combine(settingLocation, "Configuration.config");
            // Creates the directory and writes the default contents only on first use, so existing
            // settings are never overwritten.
            if (!File.Exists(configFileName))
            {
                Directory.CreateDirectory(settingLocation);
                File.WriteAllText(configFileName, Resource.InitialConfiguration);
            }

            configFile.ExeConfigFilename = configFileName;

            // Passing ConfigurationUserLevel.None opens the mapped file itself rather than a
            // per-user configuration.
            config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);

            var corityGroup = config.GetSectionGroup("userSettings");
            section = corityGroup.Sections[sectionName] as CorityConfigurationSection;
            if (section != null)
            {
                collection = section.Instances;
            }
        }
    }
}
