/*
 * Two distinct object instances that serve as identity keys when a device controller is requested.
 */
namespace ObdeVex.Modules.Audiometer.Models
{
    internal static class DeviceControllersIds
    {
        public static object AutoTestController = new object();
        public static object ManualController = new object();
    }
}
