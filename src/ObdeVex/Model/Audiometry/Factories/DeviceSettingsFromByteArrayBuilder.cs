/*
 * Stores the byte array passed to FromByteArray and decodes it through DeviceSettingsFactory on
 * Build; building without an array throws NullReferenceException at the factory's length check.
 */
namespace ObdeVex.Model.Audiometry.Factories
{
    public class DeviceSettingsFromByteArrayBuilder : IDeviceSettingFromByteArrayBuilder
    {
        private byte[] data;

        public DeviceSettings Build()
        {
            return DeviceSettingsFactory.CreateFromDevicesByteArray(this.data);
        }

        public IDeviceSettingFromByteArrayBuilder FromByteArray(byte[] data)
        {
            this.data = data;
            return this;
        }
    }
}
