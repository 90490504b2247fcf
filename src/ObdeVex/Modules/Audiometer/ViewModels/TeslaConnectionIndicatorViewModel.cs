using System;
using System.Globalization;
using System.Text;
using System.Windows.Input;
using ObdeVex.Modules.Common.Services;
using Prism.Commands;
using Prism.Mvvm;
using I18nResources = ObdeVex.I18nResources.Properties;
using SettingsDialogViewModel = ObdeVex.Modules.Common.ViewModels.SettingsDialogViewModel;
using IPopupController = ObdeVex.Modules.Common.Popup.Abstract.IPopupController;

namespace ObdeVex.Modules.Audiometer.ViewModels
{
    /// <summary>
    /// View Model for the device connection indicator.
    /// </summary>
    public class TeslaConnectionIndicatorViewModel : BindableBase
    {
        /// <summary>
        /// The device service.
        /// </summary>
        private readonly TeslaIntegration.Connection.TestDeviceService deviceService;

        /// <summary>
        /// The tesla device.
        /// </summary>
        private TeslaIntegration.Interfaces.IDevice device;

        /// <summary>
        /// Whether the device is connected.
        /// </summary>
        private bool isDeviceConnected;

        /// <summary>
        /// The tooltip for this instance.
        /// </summary>
        private string tooltip;

        /// <summary>
        /// Constructor of the TeslaConnectionIndicatorViewModel that sets the settings command.
        /// </summary>
        /// <param name="deviceService">Tests device service</param>
        /// <param name="settingTabSelectorService">For selecting setting tabs by type.</param>
        /// <param name="popupController">Popup controller used to open the settings dialog.</param>
        public TeslaConnectionIndicatorViewModel(
            TeslaIntegration.Connection.TestDeviceService deviceService,
            SettingsTabSelectorService settingTabSelectorService,
            IPopupController popupController)
        {
            this.deviceService = deviceService;

            // WireUpDevice dereferences deviceService, so a null service throws here before the
            // null check below is reached.
            this.WireUpDevice();

            if (deviceService != null)
            {
                // Each new connection wires up the device again.
                deviceService.DeviceConnected += this.DeviceService_DeviceConnected;
            }

            // The settings command opens the settings dialog and switches to the calibration tab.
            this.SettingsCommandShowCalibrationTab = new DelegateCommand(() =>
            {
                // The dialog is opened first, so its region exists when the calibration tab is
                // selected in it.
                popupController.Pop<SettingsDialogViewModel>();
                // Selects the calibration tab inside the dialog's "ContentSettingsRegion" region.
                settingTabSelectorService.SelectTab<CalibrationSettingsViewModel>("ContentSettingsRegion");
            });
        }

        /// <summary>
        /// Gets a value indicating whether the device is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if the device is connected; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceConnected
        {
            get
            {
                return this.isDeviceConnected;
            }

            protected set
            {
                if (this.SetProperty(ref this.isDeviceConnected, value))
                {
                    // If device is connected get calibration and serial info for tooltip.
                    this.Tooltip = this.IsDeviceConnected ? this.CreateTooltip() : string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets the open Device Settings a command.
        /// </summary>
        public ICommand SettingsCommandShowCalibrationTab { get; set; }

        /// <summary>
        /// Gets or sets the tooltip for this instance.
        /// </summary>
        public string Tooltip
        {
            get
            {
                return this.tooltip;
            }

            set
            {
                this.SetProperty(ref this.tooltip, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TeslaConnectionIndicatorViewModel"/> class.
        /// </summary>
        protected TeslaConnectionIndicatorViewModel()
        {
        }

        /// <summary>
        /// Create tooltip text based on the device calibration data and serial number.
        /// </summary>
        /// <returns>the tooltip for this instance</returns>
        private string CreateTooltip()
        {
            // The device is queried on every connect, so the tooltip reflects the calibration data
            // of the device that is connected now.
            DateTime calibrationDate = this.device.GetCalibrationDate();
            ulong serialNumber = this.device.GetSerialNo();

            StringBuilder sb = new StringBuilder();

            // The model name is fixed text; only the word "connected" is localized.
            sb.AppendLine("modelONE " + I18nResources.Properties.Resources.connected);
            sb.AppendLine("S/N: " + serialNumber);
            // The date uses the short date pattern ("d") of the current culture.
            sb.Append(I18nResources.Properties.Resources.Last_calibration_date + ": " + calibrationDate.ToString("d", CultureInfo.CurrentCulture));

            return sb.ToString();
        }

        /// <summary>
        /// Handles the IsConnectedChanged event of the device.
        /// </summary>
        private void Device_IsConnectedChanged()
        {
            // A missing device counts as disconnected.
            this.IsDeviceConnected = this.device != null && this.device.IsConnected;
        }

        /// <summary>
        /// A new device was connected by the device monitor.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data of the event.</param>
        private void DeviceService_DeviceConnected(object sender, EventArgs e)
        {
            this.WireUpDevice();
        }

        /// <summary>
        /// Wires up device & call back action on connection status is changed.
        /// </summary>
        private void WireUpDevice()
        {
            this.device = this.deviceService.GetDevice();
            if (this.device != null)
            {
                // Each call subscribes the handler on whatever device GetDevice returns; the old
                // device's handler is not removed, so if GetDevice returns the same instance, its
                // handler runs more than once.
                this.device.IsConnectedChanged += this.Device_IsConnectedChanged;
                // The current state is read straight away, because the change event fires only on
                // later changes.
                this.IsDeviceConnected = this.device.IsConnected;
            }
        }
    }
}
