/*
 * Keeps the kiosk PIN in the custom configuration's Pin section in step with the application
 * descriptor's preset settings, and falls back to the default PIN from settings when the
 * descriptor has none. A separate provider holds the extended-secure PIN flag and raises an event
 * each time it is assigned.
 */
using System;
using ObdeVex.Common.Tools;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Tools;
using CustomConfigurationSections = ObdeVex.Modules.Common.Tools.CustomConfigurationSections;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;

namespace ObdeVex.Modules.Kiosk.Services
{
    /// <summary>
    /// Update Pin local
    /// </summary>
    public class PinUpdateService
    {
        private readonly IAppDescryptorService appDescryptorService;
        private readonly ICustomConfigurationManager customConfigurationManager;
        private readonly Properties.Settings settings;

        /// <summary>
        /// One key names both the preset property and the configuration setting, so the two stores
        /// stay aligned.
        /// </summary>
        private readonly string pinPresetName = PropertiesNames.PresetSettingsNames.SettingsPIN.ToString();

        internal PinUpdateService(IAppDescryptorService appDescryptorService, ICustomConfigurationManager customConfigurationManager, Properties.Settings settings)
        {
            this.appDescryptorService = appDescryptorService;
            this.customConfigurationManager = customConfigurationManager;
            this.settings = settings;
        }

        public void PinUpdate()
        {
            string settig;
            if (appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.Properties.TryGetValue(pinPresetName, out settig))
            {
                customConfigurationManager.SetSetting(CustomConfigurationSections.Pin, pinPresetName, settig);
            }
            else
            {
                // The default is written into the descriptor as well, so later lookups of the
                // preset find it and both stores hold the same PIN.
                appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.Properties[pinPresetName] = settings.BeepDefaultPin;
                customConfigurationManager.SetSetting(CustomConfigurationSections.Pin, pinPresetName, settings.BeepDefaultPin);
            }
        }
    }

    /// <summary>
    /// Provider determining that the user has requested access to the pin screen via settings
    /// </summary>
    public class PinInSettingProvider
    {
        private bool pinExtendedSecure;

        public event Action<bool> PinInSettingButtonPressed;

        public bool PinExtendedSecure
        {
            get => pinExtendedSecure;
            set
            {
                pinExtendedSecure = value;
                // Raised on every assignment, even when the value is unchanged; subscribers
                // receive the new value.
                PinInSettingButtonPressed?.Invoke(value);
            }
        }
    }
}
