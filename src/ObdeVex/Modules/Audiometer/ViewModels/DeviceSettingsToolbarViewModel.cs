using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.Tools;
using Prism.Mvvm;
using TeslaIntegration.DeviceController;


namespace ObdeVex.Modules.Audiometer.ViewModels
{
    /// <summary>
    /// ViewModel of the device's presenter settings.
    /// </summary>
    public class DeviceSettingsToolbarViewModel : BindableBase
    {
        /// <summary>
        /// Used to receive, start and stop the device.
        /// </summary>
        private readonly DeviceControllerProvider deviceControllerProvider;

        /// <summary>
        /// Settings service.
        /// </summary>
        private readonly SettingsService settingsService;

        /// <summary>
        /// Tesla device.
        /// </summary>
        private DeviceController device;

        /// <summary>
        /// The presenter mode.
        /// </summary>
        private PresenterMode presenterMode;

        /// <summary>
        /// The wave type.
        /// </summary>
        private WaveType waveType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSettingsToolbarViewModel"/> class.
        /// </summary>
        /// <param name="deviceControllerProvider">The device controller provider.</param>
        /// <param name="settingsService">The settings service.</param>
        public DeviceSettingsToolbarViewModel(DeviceControllerProvider deviceControllerProvider, SettingsService settingsService)
        {
            // Both dependencies are stored even when null; the property setters later dereference
            // settingsService without a null check.
            this.deviceControllerProvider = deviceControllerProvider;
            this.settingsService = settingsService;

            if (deviceControllerProvider != null)
            {
                if (deviceControllerProvider.IsDeviceControllerAvailable)
                {
                    this.WireUpDevice();
                }

                // This handler is never detached, so each availability event replaces the device
                // reference with the current manual controller.
                deviceControllerProvider.DeviceControllerAvailable += () => this.WireUpDevice();
            }

            if (settingsService != null)
            {
                // Restoring saved values goes through the setters, so a value that differs from
                // the field default is saved again and, if a device is already wired, is sent to
                // it.
                this.WaveType = settingsService.DeviceWaveType;
                this.PresenterMode = settingsService.DevicePresenterMode;
            }
        }

        /// <summary>
        /// Gets or sets the presenter mode.
        /// </summary>
        /// <value>
        /// The presenter mode.
        /// </value>
        public PresenterMode PresenterMode
        {
            get
            {
                return this.presenterMode;
            }

            set
            {
                // SetProperty returns false when the value is unchanged, so an unchanged value
                // causes no save and no device call.
                if (this.SetProperty(ref this.presenterMode, value))
                {
                    this.settingsService.DevicePresenterMode = value;
                    this.settingsService.Save();

                    if (this.device != null)
                    {
                        // Control is requested before the channel is changed, so the device
                        // accepts the command.
                        if (!this.device.HasControl)
                        {
                            this.device.RequestControlIfNecessary();
                        }

                        // Only Interrupter mode puts the channel in inverse mode; every other
                        // presenter mode turns inverse mode off.
                        bool isInverseMode = (value == PresenterMode.Interrupter);
                        // Only channel 0 is configured.
                        this.device.Channels[0].SetIsInverseMode(isInverseMode);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the wave.
        /// </summary>
        /// <value>
        /// The type of the wave.
        /// </value>
        public WaveType WaveType
        {
            get
            {
                return this.waveType;
            }

            set
            {
                // An unchanged wave type skips the save and the device update.
                if (this.SetProperty(ref this.waveType, value))
                {
                    this.settingsService.DeviceWaveType = value;
                    this.settingsService.Save();

                    if (this.device != null)
                    {
                        if (!this.device.HasControl)
                        {
                            this.device.RequestControlIfNecessary();
                        }

                        // One wave type sets two device parameters, the stimulus type and the tone
                        // switch type, which are applied together below.
                        TeslaIntegration.Interfaces.StimuliType stimulTypes = WaveTypeToStimulTypeResolver.Resolve(value);
                        TeslaIntegration.Interfaces.ToneSwitchType toneSwitchType = WaveTypeToToneSwitchTypeResolver.Resolve(value);

                        this.device.Channels[0].SetSignal(stimulTypes);
                        this.device.Channels[0].SetToneSwitchType(toneSwitchType);
                    }
                }
            }
        }

        /// <summary>
        /// Wires up device and event handlers.
        /// </summary>
        private void WireUpDevice()
        {
            this.device = this.deviceControllerProvider.GetDeviceController(DeviceControllersIds.ManualController);

            if (this.device != null && this.device.Channels != null)
            {
                // Apply the current presenter mode and wave type to the newly wired device; the
                // channel keeps them until its controller has control.
                this.device.Channels[0].SetIsInverseMode(this.presenterMode == PresenterMode.Interrupter);
                this.device.Channels[0].SetSignal(WaveTypeToStimulTypeResolver.Resolve(this.waveType));
                this.device.Channels[0].SetToneSwitchType(WaveTypeToToneSwitchTypeResolver.Resolve(this.waveType));
            }
        }
    }
}
