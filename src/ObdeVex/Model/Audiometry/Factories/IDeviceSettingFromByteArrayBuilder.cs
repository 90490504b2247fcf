/*
 * Fluent builder contract for reading device settings from raw bytes.
 */
namespace ObdeVex.Model.Audiometry.Factories {
    public interface IDeviceSettingFromByteArrayBuilder {
        IDeviceSettingFromByteArrayBuilder FromByteArray(byte[] data);
    }
}
