/*
 * Hands out one DeviceController per caller id for the current device and decides which of them
 * holds control. All controllers share OnControlRequested, which takes control away from the
 * current holder before granting it to the one asking. Each gain of control is reported through
 * ControllerInControlChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeslaIntegration.Connection;
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.DeviceController
{
    public class DeviceControllerProvider
    {
        public Action<DeviceController> ControllerInControlChanged;

        public Action DeviceControllerAvailable;

        private readonly IEnumerable<IDeviceControllerConfigurator> configurators;
        private readonly object lockObject = new object();

        private readonly TestDeviceService testDeviceService;

        private Dictionary<object, DeviceController> controllers =
            new Dictionary<object, DeviceController>();

        public DeviceControllerProvider(TestDeviceService testDeviceService,
            IEnumerable<IDeviceControllerConfigurator> configurators)
        {
            testDeviceService.DeviceConnected += TestDeviceService_DeviceConnected;
            this.testDeviceService = testDeviceService;
            this.configurators = configurators;
        }

        public virtual bool IsDeviceControllerAvailable => testDeviceService.GetDevice() != null;

        public virtual DeviceController GetDeviceController(object id)
        {
            lock (lockObject)
            {
                var device = testDeviceService.GetDevice();
                if (device == null) return null;

                // A known id gets its existing controller, first bound again to the current device
                // if that device changed.
                if (controllers.ContainsKey(id))
                {
                    controllers[id].UpdateControllerAfterReconecting(device, DeviceControllerAvailable);
                    return controllers[id];
                }

                var retval = new DeviceController(OnControlRequested, device);
                retval.OnControlGained += Retval_OnControlGained;

                // The first configurator whose id Equals this id applies its setup before control
                // is requested, so any settings it caches are replayed when control is gained.
                configurators.FirstOrDefault(cfg => object.Equals(cfg.ConfiguredDeviceId, id))?.Setup(retval);

                // Only the first controller created asks for control by itself; later ones must
                // call RequestControlIfNecessary.
                if (!controllers.Any()) retval.RequestControlIfNecessary();

                controllers[id] = retval;

                return retval;
            }
        }
        protected DeviceControllerProvider()
        {
        }
        /// <summary>
        /// Example: A holds control and B asks. If A's handlers leave RequestDenied false, A loses
        /// control and B gets it; if they deny, B stays without control. With no holder, control is
        /// granted.
        /// </summary>
        private bool OnControlRequested()
        {
            var result = false;

            var active = controllers.Values.FirstOrDefault(c => c.HasControl);
            if (active != null)
            {
                if (active.CanGiveControl())
                {
                    active.HasControl = false;
                    result = true;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        private void Retval_OnControlGained(object sender, EventArgs e)
        {
            var controller = sender as DeviceController;
            if (controller != null)
                ControllerInControlChanged?.Invoke(controller);
        }

        private void TestDeviceService_DeviceConnected(object sender, EventArgs e)
        {
            DeviceControllerAvailable?.Invoke();
        }
    }
}
