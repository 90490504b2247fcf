/*
 * Lists the ids of connected devices and opens a device by id.
 */
namespace TeslaIntegration.Interfaces
{
    public interface IDeviceFactory
    {
        IDevice ConnectToDevice(long id);

        long[] GetConnectedDevicesIds();
    }
}
