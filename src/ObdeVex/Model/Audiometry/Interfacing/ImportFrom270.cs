/*
 * Imports a test from a connected audiometer through ALInterface. It reads the device-settings
 * bytes, decodes them, rejects one product type, then reads the test bytes and passes them with
 * the settings to AudiogramTestLoader.Translate. The raw bytes stay in public fields so
 * MakeDownload can package them afterwards, which means Import must run first.
 */
using System;
using Bralera.Hardware.Audiometer;
using ObdeVex.Domain;
using ObdeVex.I18nResources;
using ObdeVex.Model.Audiometry.Factories;

namespace ObdeVex.Model.Audiometry.Interfacing
{
    public class ImportFrom270
    {
        public byte[] binaryData;
        public byte[] binaryDeviceSettings;
        private DeviceSettings deviceSettings;

        public (ImportResult, string) Import()
        {
            using (var al = new ALInterface())
            {
                try
                {
                    binaryDeviceSettings = al.ReadDeviceSettingsBinary();
                    // If no settings bytes come back, deviceSettings keeps whatever an earlier
                    // Import stored, or null.
                    if (binaryDeviceSettings != null)
                    {
                        deviceSettings = DeviceSettingsFactory.CreateFromDevicesByteArray(binaryDeviceSettings);
                    }

                    // A null from the factory, such as for a six-byte array, skips this product
                    // check.
                    if (deviceSettings != null && deviceSettings.ProductName == StaticData.ProductTypeToName[StaticData.PRODUCT_TYPE_OTOSURE])
                    {
                        return (ImportResult.IncompatibleDeviceError, string.Empty);
                    }
                    
                    binaryData = al.ReadAsBinary();
                    AudiogramTestLoader.Translate(binaryData, deviceSettings);

                    return (ImportResult.Ok, string.Empty);
                }
                catch (Exception e)
                {
                    // Any failure, including the factory's exception for fewer than five bytes, is
                    // reported as NoDeviceError with the exception message; the using block still
                    // disposes the interface.
                    return (ImportResult.NoDeviceError, e.Message);
                }
            }
        }

        /// <summary>
        /// Before a successful Import, the Data and Settings set here are null; the timestamp uses
        /// local time.
        /// </summary>
        public Download MakeDownload()
        {
            var title = "Imported 270";
            var t = new Test
            {
                Data = binaryData,
                Filename = string.Empty,
                Settings = this.binaryDeviceSettings,
                Title = title,
                TypeId = StaticData.TEST_270_ID
            };
            var download = new Download()
            {
                DownloadedAt = DateTime.Now,
                Test = t,
                Title = title
            };

            return download;
        }

        public DeviceSettings GetDeviceSettings()
        {
            return deviceSettings;
        }
    }
}
