using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using I18nResources = ObdeVex.I18nResources.Properties;
using Prism.Events;
using Prism.Mvvm;
using System;
using TeslaIntegration.DeviceController;

namespace ObdeVex.Modules.Audiometer.ViewModels
{

    /// <summary>
    /// View model for calibration settings.
    /// </summary>
    public class CalibrationSettingsViewModel : BindableBase
    {
        /// <summary>
        /// Calibration reminder service
        /// </summary>
        private readonly CalibrationReminderService calibrationReminderService;

        /// <summary>
        /// The last calibration date
        /// </summary>
        private DateTime calibrationDate;

        /// <summary>
        /// The calibration reminder date
        /// </summary>
        private DateTime calibrationReminderDate;

        /// <summary>
        /// The device controller.
        /// </summary>
        private DeviceController deviceController;

        /// <summary>
        /// The device controller provider.
        /// </summary>
        private DeviceControllerProvider deviceControllerProvider;

        /// <summary>
        /// The event aggregator.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Prohibits the use of the module if a device has not been calibrated within the last year.
        /// </summary>
        private bool prohibitNotCalibrated;

        /// <summary>
        /// The serial number
        /// </summary>
        private ulong serialNumber;

        /// <summary>
        /// Used to save and load the device settings
        /// </summary>
        private SettingsService settings;

        /// <summary>
        /// Shows the calibration reminder
        /// </summary>
        private bool showReminder;

        /// <summary>
        /// Gets or sets the title of this instance.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        private string title;

        /// <summary>
        /// Constructor of the CalibrationSettingsViewModel.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="deviceControllerProvider">The device controller provider.</param>
        /// <param name="calibrationReminderService">The calibration reminder service</param>
        public CalibrationSettingsViewModel(SettingsService settings, IEventAggregator eventAggregator, DeviceControllerProvider deviceControllerProvider, CalibrationReminderService calibrationReminderService)
        {
            // The title is read from the localized resources once, at construction, so a later
            // change of UI culture does not update it.
            this.Title = I18nResources.Properties.Resources.Calibration;
            if (eventAggregator != null)
            {
                this.eventAggregator = eventAggregator;
                // Saving, closing and reload requests arrive through the event aggregator, so this
                // view model is driven by the settings dialog and not by its own commands.
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
                // Dispose is empty, so this subscription releases nothing and the other two
                // subscriptions stay active.
                eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(this.Dispose);
                eventAggregator.GetEvent<ReloadSettingsRequired>().Subscribe(this.LoadSettings);
            }

            if (settings != null)
            {
                this.settings = settings;
            }

            if (calibrationReminderService != null)
            {
                this.calibrationReminderService = calibrationReminderService;
            }

            // LoadSettings runs before any device is wired up, so a stored reminder date is
            // present when WireUpDevice checks whether it is still the default.
            this.LoadSettings();

            if (deviceControllerProvider != null)
            {
                this.deviceControllerProvider = deviceControllerProvider;

                // If the controller is already available, wire it up now; the event below only
                // covers a controller that becomes available later.
                if (deviceControllerProvider.IsDeviceControllerAvailable)
                {
                    this.WireUpDevice();
                }

                // This handler stays attached and runs again each time a controller becomes
                // available, so WireUpDevice must tolerate being called repeatedly.
                deviceControllerProvider.DeviceControllerAvailable += this.WireUpDevice;
            }
        }

        /// <summary>
        /// Gets or sets the last calibration date.
        /// </summary>
        /// <value>
        /// The last calibration date.
        /// </value>
        public DateTime CalibrationDate
        {
            get
            {
                return this.calibrationDate;
            }

            set
            {
                this.SetProperty(ref this.calibrationDate, value);
            }
        }

        /// <summary>
        /// Gets or sets the calibration reminder date.
        /// </summary>
        /// <value>
        /// The calibration reminder date.
        /// </value>
        public DateTime CalibrationReminderDate
        {
            get
            {
                return this.calibrationReminderDate;
            }

            set
            {
                this.SetProperty(ref this.calibrationReminderDate, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to prohibits the use of the module if a device has not been calibrated within the last year.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [prohibit not calibrated]; otherwise, <c>false</c>.
        /// </value>
        public bool ProhibitNotCalibrated
        {
            get
            {
                return this.prohibitNotCalibrated;
            }

            set
            {
                this.SetProperty(ref this.prohibitNotCalibrated, value);
            }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public ulong SerialNumber
        {
            get
            {
                return this.serialNumber;
            }

            set
            {
                this.SetProperty(ref this.serialNumber, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to shows the calibration reminder dialog.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show reminder]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowReminder
        {
            get
            {
                return this.showReminder;
            }

            set
            {
                this.SetProperty(ref this.showReminder, value);
            }
        }

        /// <summary>
        /// Gets or sets the title of this instance.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.SetProperty(ref this.title, value);
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            //do nothing
        }

        /// <summary>
        /// Gets a value indicating whether this instance is calibration reminder date default.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is calibration reminder date default; otherwise, <c>false</c>.
        /// </value>
        private bool IsCalibrationReminderDateDefault
        {
            get
            {
                // Any year up to 2000, including default(DateTime) in year 1, counts as "never
                // set". SaveSettings writes default(DateTime) when the reminder is off.
                return this.CalibrationReminderDate.Year <= 2000;
            }
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        private void LoadSettings()
        {
            this.ShowReminder = this.settings.ShowCalibrationReminder;
            this.ProhibitNotCalibrated = this.settings.ProhibitNotCalibrated;
            this.CalibrationReminderDate = this.settings.CalibrationReminderDate;
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        private void SaveSettings()
        {
            this.settings.ShowCalibrationReminder = this.ShowReminder;
            this.settings.ProhibitNotCalibrated = this.ProhibitNotCalibrated;
            // With the reminder off, the stored date is reset to default(DateTime), so the next
            // WireUpDevice treats it as unset and derives it again from the device.
            if (this.ShowReminder)
            {
                this.settings.CalibrationReminderDate = this.CalibrationReminderDate;
            }
            else
            {
                this.settings.CalibrationReminderDate = default(DateTime);
            }

            // The reminder service is told the new state before the settings are persisted.
            this.calibrationReminderService.SetCalibrationState(this.ShowReminder);
            this.settings.Save();
        }

        /// <summary>
        /// Wires up device and event handlers.
        /// </summary>
        private void WireUpDevice()
        {
            this.deviceController = this.deviceControllerProvider.GetDeviceController(DeviceControllersIds.ManualController);

            // A reminder date that the user has already set is kept; only an unset one is derived
            // from the device.
            if (this.IsCalibrationReminderDateDefault)
            {
                // The device date is the last calibration, valid for a year (TestingProhibitedService);
                // the reminder comes nine months after it. For example, a calibration date of
                // 1 March 2024 gives a reminder date of 1 December 2024.
                this.CalibrationReminderDate = this.deviceController.GetCalibrationDate().AddMonths(9);
            }

            this.CalibrationDate = this.deviceController.GetCalibrationDate();

            this.SerialNumber = this.deviceController.GetSerialNo();
        }
    }
}
