/*
 * Applies starting settings to channel 0 of the manual device controller. These are pulse on/off
 * times, warble, signal and tone-switch types taken from the device wave type, inverse mode for
 * the Interrupter presenter mode, a frequency of 1000 and an output level of 0. If the controller
 * has no channels yet, Setup waits for a connection change and then runs again through a handler
 * that removes itself.
 */
using System;
using System.Linq;
using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Tools;
using ObdeVex.Modules.Audiometer.ViewModels;
using TeslaIntegration.DeviceController;
using TeslaIntegration.Interfaces;

namespace ObdeVex.Modules.Audiometer.Services;

public class SettingsDeviceControllerConfigurator : IDeviceControllerConfigurator
{
    private SettingsService settingsService;

    public SettingsDeviceControllerConfigurator(SettingsService settingsService)
    {
        this.settingsService = settingsService;
    }

    public object ConfiguredDeviceId => DeviceControllersIds.ManualController;

    public void Setup(DeviceController deviceController)
    {
        // Declared as null first so the lambda can refer to itself and remove itself before
        // calling Setup again.
        Action setupAfterConnection = null;
        setupAfterConnection = () =>
        {
            deviceController.IsConnectedChanged -= setupAfterConnection;
            Setup(deviceController);
        };

        // Null or empty Channels counts as not ready; every deferred call adds one more handler,
        // and each one runs Setup once.
        if (deviceController.Channels == null || deviceController.Channels.Length == 0)
        {
            deviceController.IsConnectedChanged += setupAfterConnection;
            return;
        }

        deviceController.Channels[0].SetPulseOnOffTime(300, 300);
        deviceController.Channels[0].SetupWarble(5f, 5, WarbleType.Triangle);
        // Both resolvers read the same DeviceWaveType, so the signal and the tone-switch type
        // always come from one setting.
        deviceController.Channels[0].SetSignal(WaveTypeToStimulTypeResolver.Resolve(settingsService.DeviceWaveType));
        deviceController.Channels[0].SetToneSwitchType(
            WaveTypeToToneSwitchTypeResolver.Resolve(settingsService.DeviceWaveType));
        // Inverse mode is on only when the presenter mode is Interrupter; every other mode turns
        // it off.
        deviceController.Channels[0].SetIsInverseMode(settingsService.DevicePresenterMode == PresenterMode.Interrupter);
        deviceController.Channels[0].SetFrequency(1000);
        deviceController.Channels[0].SetOutputLevel(0f);

        if (deviceController.IsConnectedChanged != null &&
            deviceController.IsConnectedChanged.GetInvocationList().Contains(setupAfterConnection))
            deviceController.IsConnectedChanged -= setupAfterConnection;
    }
}
