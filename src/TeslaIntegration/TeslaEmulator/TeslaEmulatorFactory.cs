/*
 * Hands out one shared emulated device: every ConnectToDevice call, whatever the id, starts that
 * device's pipes and returns the same instance, and only id 1 is listed.
 */
using TeslaIntegration.Interfaces;

namespace TeslaIntegration.TeslaEmulator
{
    public class TeslaEmulatorFactory : IDeviceFactory
    {
        private TeslaEmulatorDevice emulator=new TeslaEmulatorDevice();
        public IDevice ConnectToDevice(long id)
        {
           this.emulator.ConnectToDevice();
            return emulator;
        }

        public long[] GetConnectedDevicesIds()
        {
            return new[] { 1L };
        }
    }

}
