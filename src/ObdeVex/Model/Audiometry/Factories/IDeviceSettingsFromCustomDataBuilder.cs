/*
 * Fluent builder for device settings from custom values; each method returns the builder so calls
 * chain, and the calibration date may be null.
 */
using System;

namespace ObdeVex.Model.Audiometry.Factories {
    public interface IDeviceSettingsFromCustomDataBuilder {
        IDeviceSettingsFromCustomDataBuilder WithCalibrationDate(DateTime? calibrationDate);
        IDeviceSettingsFromCustomDataBuilder WithPhoneTypes(string[] phoneTypes);
        IDeviceSettingsFromCustomDataBuilder WithProductName(string productName);
        IDeviceSettingsFromCustomDataBuilder WithSerialNumber(int serialNo);
    }
}
