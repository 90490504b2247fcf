/*
 * Holds the preset's calibration reminder date and its check-on-start flag. Both are read from the
 * application descriptor's PresetSettingsDescryptor at construction and again after each
 * descriptor change, with the values cleared first so none carry over. Save writes both back
 * through SettingsDescryptorBuilder but, unlike the auto-test settings, raises no change event.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.KioskEditor.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using System;

namespace ObdeVex.Modules.Kiosk.Services
{
    internal class PresetCalibraitonSettingsService : ICalibraitonSettingsService
    {
        public PresetCalibraitonSettingsService(IAppDescryptorService appDescryptorService)
        {
            this.appDescryptorService = appDescryptorService;

            TryLoadData();

            appDescryptorService.ApplicationDescryptorChanged += AppDescryptorService_ApplicationDescryptorChanged;
        }

        public DateTime CalibrationReminderDate { get; set; }

        public bool CheckCalibrationReminderDateOnStart { get; set; }

        /// <summary>
        /// Does nothing when no application descriptor is loaded, leaving edits only in memory.
        /// </summary>
        public void Save()
        {
            if (appDescryptorService.ApplicationDescryptor == null)
            {
                return;
            }

            SettingsDescryptorBuilder descryptorBuilder = new SettingsDescryptorBuilder(appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor);
            descryptorBuilder.FillSettings(this);
        }

        private readonly IAppDescryptorService appDescryptorService;

        private void AppDescryptorService_ApplicationDescryptorChanged(object sender, EventArgs e)
        {
            // Clear so previous descryptor values are not shown. Also for null descryptor no information down
            ClearData();
            TryLoadData();
        }

        private void ClearData()
        {
            PresetSettingsHelpers.ClearData(this);
        }

        /// <summary>
        /// Returns early for a missing descriptor or preset element, so after a change the values
        /// stay as ClearData left them.
        /// </summary>
        private void TryLoadData()
        {
            ApplicationDescryptor descryptor = appDescryptorService.ApplicationDescryptor;
            if (descryptor == null || descryptor.PresetSettingsDescryptor == null)
            {
                return;
            }

            // The lookup result is ignored, so an absent key assigns whatever out value the lookup
            // produces.
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.CalibrationReminderDate, out DateTime calibrationReminderDate);
            this.CalibrationReminderDate = calibrationReminderDate;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.CheckCalibrationReminderDateOnStart, out bool checkCalibrationReminderDateOnStart);
            this.CheckCalibrationReminderDateOnStart = checkCalibrationReminderDateOnStart;
        }
    }
}
