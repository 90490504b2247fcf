/*
 * Keeps the kiosk's preset PIN and reset-time settings in step with the preset settings part of
 * the current application descriptor. Values are read from the descriptor at construction and
 * again whenever the descriptor service reports a new descriptor. Save writes the current property
 * values back through a SettingsDescryptorBuilder. Both loading and saving raise
 * AppSettingsChanged so listeners can re-read the properties.
 */
using System;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Enums;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;

namespace ObdeVex.Modules.Kiosk.Services.PresetSettingsServices
{
    public class PresetAppSettingsService : IAppSettingsService
    {
        private readonly IAppDescryptorService appDescryptorService;

        public PresetAppSettingsService(IAppDescryptorService appDescryptorService)
        {
            this.appDescryptorService = appDescryptorService;
            // Loading runs before the handler is attached and before anyone can subscribe, so the
            // AppSettingsChanged raised during this first load reaches no listener.
            LoadSettings();
            appDescryptorService.ApplicationDescryptorChanged += AppDescryptorService_ApplicationDescryptorChanged;
        }

        public event EventHandler AppSettingsChanged;

        public bool IsPinSettingsChangingSecured { get; set; }
        public bool PinInPDF { get; set; }
        public bool PinInSettings { get; set; }
        public short ResetTime { get; set; }

        public void Save()
        {
            // Without a descriptor nothing is written, yet the change event is still raised below,
            // so listeners see the in-memory values.
            if (appDescryptorService.ApplicationDescryptor != null)
            {
                SettingsDescryptorBuilder iSettingDescryptorBuilder = new SettingsDescryptorBuilder(appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor);
                iSettingDescryptorBuilder.FillSettings(this);
            }
            AppSettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AppDescryptorService_ApplicationDescryptorChanged(object sender, EventArgs e)
        {
            LoadSettings();
        }

        private void LoadSettings()
        {
            ApplicationDescryptor applicationDescryptor = appDescryptorService.ApplicationDescryptor;
            // Returning early keeps the properties at their previous values, which are false and 0
            // on the first load, and raises no event.
            if (applicationDescryptor == null || applicationDescryptor.PresetSettingsDescryptor == null)
                return;

            if (applicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.PinInSettings, out bool pinInPdf))
            {
                PinInSettings = pinInPdf;
            }
            else
            {
                // A missing key defaults each PIN flag to true.
                PinInSettings = true;
            }

            if (applicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.PinInPDF, out bool pinInSettings))
            {
                PinInPDF = pinInSettings;
            }
            else
            {
                PinInPDF = true;
            }

            if (applicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.ResetTime, out short resetTime))
            {
                ResetTime = resetTime;
            }
            else
            {
                // A missing reset time falls back to the value resolved for the thirty-second
                // option.
                ResetTime = (short)ResetTimeResolver.Resolve(ResetTimeOption.ThirtySeconds);
            }

            AppSettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
