using Bralera.DataProvider.Abstract;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Models;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using TeslaIntegration.DeviceController;

namespace ObdeVex.Modules.Audiometer.Services
{
    /// <summary>
    /// Default configurator for automatic test device controllers.
    /// </summary>
    public class AutoTestDeviceConfigurator : IDeviceControllerConfigurator
    {
        /// <inheritdoc/>
        public object ConfiguredDeviceId => DeviceControllersIds.AutoTestController;

        private static readonly ConditionalWeakTable<DeviceController, Action> setupHandlers = new ConditionalWeakTable<DeviceController, Action>();

        /// <inheritdoc/>
        public void Setup(DeviceController deviceController)
        {
            if (deviceController == null)
                throw new ArgumentNullException(nameof(deviceController));

            // The handler re-runs Setup once the device connects, so settings are applied even if
            // the channels are not ready yet.
            Action SetupLambda = setupHandlers.GetValue(deviceController, dc => () => Setup(dc));

            if (deviceController.Channels != null)
            {
                var channels = deviceController.Channels.OfType<DeviceChannelController>().FirstOrDefault();
                if (channels != null)
                {
                    channels.SetOutputLevel(-10);
                    channels.SetToneSwitchType(TeslaIntegration.Interfaces.ToneSwitchType.Continous);
                    channels.SetIsInverseMode(false);
                    channels.SetToneSwitch(false);
                    channels.SetSignal(TeslaIntegration.Interfaces.StimuliType.PureTone);
                    // The same delegate is reused for each controller, so the Contains check
                    // finds the one added earlier.
                    if (deviceController.IsConnectedChanged != null
                        && deviceController.IsConnectedChanged.GetInvocationList().Contains(SetupLambda))
                    {
                        deviceController.IsConnectedChanged -= SetupLambda;
                    }
                    return;
                }
            }

            // Reached only when no channel controller exists yet; setup retries on the next
            // connection change. Removing first keeps a single copy of the handler.
            deviceController.IsConnectedChanged -= SetupLambda;
            deviceController.IsConnectedChanged += SetupLambda;
        }
    }
}
