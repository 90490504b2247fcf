/*
 * Two distinct object instances that carry meaning only through their reference identity.
 */
namespace Bralera.Audiometry.StaticData
{
    public static class DeviceControllersIds
    {
        public static object AutoTestController = new object();
        public static object ManualController = new object();
    }

}
