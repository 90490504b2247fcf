/*
 * Shows the device's calibration date next to the reminder settings held by the calibration
 * settings service, and writes those settings back when the settings save event fires. The
 * constructor wires the handlers first, then loads the reminder values, then reads the calibration
 * date. The date is read again whenever the device service reports a connection or the held
 * device's connection state changes. Every handler is removed when the settings closing event
 * arrives. SaveSettings never writes the calibration date back; only the reminder flag and
 * reminder date are persisted.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using System;
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Model;
    using ObdeVex.Modules.Kiosk.Services;
    using ObdeVex.Modules.Kiosk.Services.Abstract;
    using Prism.Events;
    using Prism.Mvvm;
    using TeslaIntegration.Connection;
    using TeslaIntegration.Interfaces;

    public class CalibrationSettingsViewModel : BindableBase
    {
        private DateTime calibrationDate;
        private DateTime calibrationReminderDate;
        private readonly ICalibraitonSettingsService calibrationSettingsService;
        private bool checkOnStart;
        /// <summary>
        /// This is the device whose IsConnectedChanged is currently handled. GetCalibrationDate
        /// replaces it on each call, and it is null when the service returned none.
        /// </summary>
        private IDevice device;
        private IEventAggregator eventAggregator;
        private readonly TestDeviceService teslaDeviceService;
        private string title;

        public CalibrationSettingsViewModel(IEventAggregator eventAggregator, ICalibraitonSettingsService calibrationSettingsService, TestDeviceService teslaDeviceService)
        {
            this.Title = I18nResources.Properties.Resources.Calibration;
            this.eventAggregator = eventAggregator;
            this.calibrationSettingsService = calibrationSettingsService;
            this.teslaDeviceService = teslaDeviceService;
            this.SubscribeToEvents();
            this.LoadProperties();
            // teslaDeviceService must be non-null here, because GetCalibrationDate calls it
            // without a check, whereas SubscribeToEvents tolerates null.
            this.GetCalibrationDate();
        }

        public DateTime CalibrationDate
        {
            get { return this.calibrationDate; }
            set { this.SetProperty(ref this.calibrationDate, value); }
        }

        public DateTime CalibrationReminderDate
        {
            get { return this.calibrationReminderDate; }
            set { this.SetProperty(ref this.calibrationReminderDate, value); }
        }

        public bool CheckOnStart
        {
            get { return this.checkOnStart; }
            set { this.SetProperty(ref this.checkOnStart, value); }
        }

        public string Title
        {
            get { return this.title; }
            set { this.SetProperty(ref this.title, value); }
        }

        private void LoadProperties()
        {
            // Reload events also run this, so the reminder values are read from the service again;
            // the calibration date is not refreshed by a reload.
            this.CheckOnStart = this.calibrationSettingsService.CheckCalibrationReminderDateOnStart;
            this.CalibrationReminderDate = this.calibrationSettingsService.CalibrationReminderDate;
        }

        private void SubscribeToEvents()
        {
            if (this.eventAggregator != null)
            {
                this.eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
                // The closing event is the teardown point: it removes these subscriptions, so
                // saves and reloads published after the screen closes no longer reach this
                // instance.
                this.eventAggregator?.GetEvent<SettingsClosingEvent>().Subscribe(this.UnsubscribeFromEvents);
                this.eventAggregator?.GetEvent<ReloadSettingsRequired>().Subscribe(this.LoadProperties);
            }

            if (this.teslaDeviceService != null)
            {
                this.teslaDeviceService.DeviceConnected += this.TeslaDeviceService_DeviceConnected;
            }
        }

        private void UnsubscribeFromEvents()
        {
            if (this.eventAggregator != null)
            {
                this.eventAggregator?.GetEvent<ReloadSettingsRequired>().Unsubscribe(this.LoadProperties);
                this.eventAggregator?.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
                this.eventAggregator?.GetEvent<SettingsClosingEvent>().Unsubscribe(this.UnsubscribeFromEvents);
            }

            if (this.teslaDeviceService != null)
            {
                this.teslaDeviceService.DeviceConnected -= this.TeslaDeviceService_DeviceConnected;
            }

            // The device handler is detached too, since GetCalibrationDate attaches one to
            // whichever device it last obtained.
            if (this.device != null)
            {
                this.device.IsConnectedChanged -= this.Device_IsConnectedChanged;
            }
        }

        /// <summary>
        /// Because each connection change re-reads the date, a disconnect resets CalibrationDate to
        /// the default, and a reconnect reads the real date again.
        /// </summary>
        private void Device_IsConnectedChanged()
        {
            this.GetCalibrationDate();
        }

        /// <summary>
        /// Each call moves the IsConnectedChanged subscription from the previous device to the
        /// device it gets back. The handler is removed when the settings close.
        /// </summary>
        private void GetCalibrationDate()
        {
            if (this.device != null)
            {
                this.device.IsConnectedChanged -= this.Device_IsConnectedChanged;
            }

            this.device = this.teslaDeviceService.GetDevice();
            if (this.device != null)
            {
                this.device.IsConnectedChanged += this.Device_IsConnectedChanged;
                // The date is only read from a connected device; otherwise control falls through
                // to the default value below.
                if (this.device.IsConnected)
                {
                    this.CalibrationDate = this.device.GetCalibrationDate();
                    return;
                }
            }

            // new DateTime() is DateTime.MinValue (midnight on 1 January 0001), which marks that
            // no date could be read.
            this.CalibrationDate = new DateTime();
        }

        private void SaveSettings()
        {
            this.calibrationSettingsService.CheckCalibrationReminderDateOnStart = this.checkOnStart;
            this.calibrationSettingsService.CalibrationReminderDate = this.calibrationReminderDate;
            this.calibrationSettingsService.Save();
        }

        private void TeslaDeviceService_DeviceConnected(object sender, EventArgs e)
        {
            this.GetCalibrationDate();
        }
    }
}
