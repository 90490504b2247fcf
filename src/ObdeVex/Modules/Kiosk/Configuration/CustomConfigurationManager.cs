/*
 * Reads and writes named settings in a configuration file kept under the storage provider's path,
 * and encrypts or decrypts a whole section. Every public method first calls GetData, which reopens
 * the file and overwrites the config, section and collection fields, so these always reflect the
 * latest section requested. The methods that change anything then save through that same config
 * object. If the file is missing, it is created from an embedded default before opening.
 */
using System.IO;
using System.Configuration;
using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Kiosk.Configuration
{
    public class CustomConfigurationManager : ICustomConfigurationManager
    {
        private readonly Bralera.Common.Services.DiskStorageProvider diskStorageProvider;
        private CustomConfigurationInstanceCollection collection;
        private System.Configuration.Configuration config;
        private CustomConfigurationSection section;

        public CustomConfigurationManager(
            Bralera.Common.Services.DiskStorageProvider diskStorageProvider)
        {
            this.diskStorageProvider = diskStorageProvider;
        }

        /// <summary>
        /// Always saves, even when the section was already unprotected.
        /// </summary>
        public void Decrypt(string sectionName)
        {
            GetData(sectionName);
            if (section.SectionInformation.IsProtected)
            {
                section.SectionInformation.UnprotectSection();
            }
            config.Save();
        }

        public void Encrypt(string sectionName)
        {
            GetData(sectionName);
            if (!section.SectionInformation.IsProtected)
            {
                // The "DataProtectionConfigurationProvider" name selects the Windows DPAPI
                // protected-configuration provider, so the stored section text is encrypted with
                // Windows data-protection keys.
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

        /// <summary>
        /// Example: a StoragePath of D:\Data resolves to
        /// D:\Data\Configuration\Configuration.config.
        /// </summary>
        private void GetData(string sectionName)
        {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            string configurationPath = Path.Combine(
                this.diskStorageProvider.StoragePath,
                @"Configuration");
            string configurationFilePath = Path.Combine(configurationPath, @"Configuration.config");

            if (!File.Exists(configurationFilePath))
            {
                System.IO.Directory.CreateDirectory(configurationPath);
                File.WriteAllText(configurationFilePath, Properties.Resources.DefaultConfiguration);
            }

            fileMap.ExeConfigFilename = configurationFilePath;
            this.config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            // If the userSettings group is absent, or sectionName does not name a
            // CustomConfigurationSection, a null reaches one of the next dereferences and a
            // NullReferenceException is thrown.
            ConfigurationSectionGroup groupSection = this.config.GetSectionGroup(@"userSettings");
            section = groupSection.Sections[sectionName] as CustomConfigurationSection;
            collection = section.Instances;
        }
    }
}
