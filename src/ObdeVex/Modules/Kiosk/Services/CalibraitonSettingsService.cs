/*
 * Exposes the calibration reminder date and the start-up check flag by reading and writing the
 * shared Settings object directly, so other holders of that object see changes at once.
 */
namespace ObdeVex.Modules.Kiosk.Services
{
    using System;
    using ObdeVex.Modules.Kiosk.Properties;
    using ObdeVex.Modules.Kiosk.Services.Abstract;

    public class CalibraitonSettingsService : ICalibraitonSettingsService
    {
        private Settings settings;

        internal CalibraitonSettingsService(
            Settings settings)
        {
            this.settings = settings;
        }

        public DateTime CalibrationReminderDate
        {
            get
            {
                return this.settings.CalibrationReminderDate;
            }

            set
            {
                this.settings.CalibrationReminderDate = value;
            }
        }

        public bool CheckCalibrationReminderDateOnStart
        {
            get
            {
                return this.settings.CheckCalibrationReminderDateOnStart;
            }

            set
            {
                this.settings.CheckCalibrationReminderDateOnStart = value;
            }
        }

        /// <summary>
        /// Setter changes stay in memory until this persists the whole Settings object, including
        /// values changed through other services that share it.
        /// </summary>
        public void Save()
        {
            this.settings.Save();
        }
    }
}
