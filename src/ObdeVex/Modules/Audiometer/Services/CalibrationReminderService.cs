/*
 * Decides whether the calibration reminder should be shown by combining an enabled flag with the
 * reminder date from the settings service, and can turn the reminder off permanently.
 */
using ObdeVex.Common.Tools.Providers;
using Prism.Events;
using ObdeVex.Modules.Common.Events;

namespace ObdeVex.Modules.Audiometer.Services
{
    /// <summary>
    /// Service for checking if show calibration reminder message
    /// </summary>
    public class CalibrationReminderService
    {

        private readonly DateTimeProvider dateTimeProvider;

        private readonly IEventAggregator eventAggregator;

        private readonly SettingsService settingsService;

        /// <summary>
        /// In-memory copy of ShowCalibrationReminder, read once in the constructor;
        /// SetCalibrationState changes only this copy.
        /// </summary>
        bool IsShowCalibrationEnabled;


        #region Constructor

        public CalibrationReminderService(SettingsService settings, DateTimeProvider dateTimeProvider,
            IEventAggregator eventAggregator)
        {
            this.dateTimeProvider = dateTimeProvider;

            if (eventAggregator != null)
            {
                this.eventAggregator = eventAggregator;
            }

            if (settings != null)
            {
                this.settingsService = settings;
                this.IsShowCalibrationEnabled = this.settingsService.ShowCalibrationReminder;
            }
        }
        #endregion

        public bool CheckShowingReminder()
        {
            if (this.IsShowCalibrationEnabled == false)
            {
                return false;
            }

            // Only calendar dates are compared. With a reminder date of the 10th, 08:00 on the
            // 10th returns true and 23:59 on the 9th returns false.
            if (this.dateTimeProvider.GetNow().Date
                >= this.settingsService.CalibrationReminderDate.Date)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Disables the reminder for this instance, saves the setting, and publishes
        /// ReloadSettingsRequired so other components pick up the change.
        /// </summary>
        public void DisableReminder()
        {
            this.IsShowCalibrationEnabled = false;
            this.settingsService.ShowCalibrationReminder = false;
            this.settingsService.Save();
            this.eventAggregator.GetEvent<ReloadSettingsRequired>().Publish();
        }

        /// <summary>
        /// Unlike DisableReminder, this does not save the setting, so the change is lost when a new
        /// instance reads the settings.
        /// </summary>
        public void SetCalibrationState(bool state)
        {
            this.IsShowCalibrationEnabled = state;
        }
    }

}
