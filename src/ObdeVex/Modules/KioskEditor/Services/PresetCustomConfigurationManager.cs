/*
 * Lets named settings be read from and written to the preset settings of the current application
 * descriptor, through the configuration manager interface. Lookups and writes go by setting name
 * alone. When the service or its descriptor is missing, a read returns null and a write is
 * dropped.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class PresetCustomConfigurationManager : ICustomConfigurationManager
    {
        public PresetCustomConfigurationManager(IAppDescryptorService appDescryptorService)
        {
            this.appDescryptorService = appDescryptorService;
        }

        private readonly IAppDescryptorService appDescryptorService;

        /// <summary>
        /// With no descriptor service, GetSetting returns null and SetSetting does nothing, because
        /// both null-check the service before use.
        /// </summary>
        public PresetCustomConfigurationManager() { }
        #region ICustomConfigurationManager implementation
        public void Decrypt(string sectionName)
        {
        }

        public void Encrypt(string sectionName)
        {
        }

        public string GetSetting(string sectionName, string name)
        {
            // Null comes back both when no descriptor is loaded and when the name has no stored
            // value, so callers cannot tell the two apart.
            if(appDescryptorService?.ApplicationDescryptor != null &&
                appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(name, out string resultValue))
            {
                return resultValue;
            }
            else
            {
                return null;
            }
        }

        public void SetSetting(string sectionName, string name, string value)
        {
            // Without a loaded descriptor the value is dropped without any error.
            if(appDescryptorService?.ApplicationDescryptor != null)
            {
                appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.SetPropertyValue(name, value);
            }
        }
        #endregion
    }
}
