/*
 * Builds DeviceSettings from values given one by one instead of raw device bytes, passing any
 * value that was not set as its default, such as a zero serial number or null phone types.
 */
using System;

namespace ObdeVex.Model.Audiometry.Factories
{
    public class DeviceSettingsFromCustomDataBuilder : IDeviceSettingsFromCustomDataBuilder
    {
        private DateTime? calibrationDate;
        private string[] phoneTypes;
        private string productName;
        private int serialNumber;

        /// <summary>
        /// The SPI flag is always false here, and a null calibration date becomes
        /// default(DateTime), the same value the five-byte layout in DeviceSettingsFactory uses for
        /// a missing date.
        /// </summary>
        public DeviceSettings Build() => new DeviceSettings(phoneTypes, serialNumber, false, productName,
            calibrationDate ?? default);

        public IDeviceSettingsFromCustomDataBuilder WithCalibrationDate(DateTime? calibrationDate)
        {
            this.calibrationDate = calibrationDate;
            return this;
        }

        public IDeviceSettingsFromCustomDataBuilder WithPhoneTypes(string[] phoneTypes)
        {
            this.phoneTypes = phoneTypes;
            return this;
        }

        public IDeviceSettingsFromCustomDataBuilder WithProductName(string productName)
        {
            this.productName = productName;
            return this;
        }

        public IDeviceSettingsFromCustomDataBuilder WithSerialNumber(int serialNumber)
        {
            this.serialNumber = serialNumber;
            return this;
        }
    }
}
