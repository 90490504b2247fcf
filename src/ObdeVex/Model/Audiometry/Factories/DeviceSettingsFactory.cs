/*
 * Decodes the raw device-settings bytes read from an audiometer into a DeviceSettings object,
 * choosing a layout by array length. A five-byte array gives phones types, a serial number and an
 * SPI flag. An eight-byte array adds a product name and a packed calibration date. Lookups go
 * through the StaticData name tables, and out-of-range indexes are dropped or turned into null
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using ObdeVex.Common.Tools;

namespace ObdeVex.Model.Audiometry.Factories
{
    public class DeviceSettingsFactory
    {
        /// <summary>
        /// Null data throws NullReferenceException at the Length check. Lengths of six, seven, or
        /// nine and more return null, so callers must allow for a null result.
        /// </summary>
        public static DeviceSettings CreateFromDevicesByteArray(byte[] data)
        {
            if (data.Length < 5)
            {
                throw new Exception("Cannot create Device Settings with less than 5 bytes");
            }

            if (data.Length == 8)
            {
                return HandleDevice270(data);
            }

            // Only a length of exactly five reaches this branch.
            if ((data.Length != 9) && (data.Length == 5))
            {
                return HandleDevice116(data);
            }

            return null;
        }

        private static string[] GetPhonesType(byte[] data)
        {
            // Byte 4 yields two indexes into Phones_type_names; each index past the table's end is
            // skipped, so the array holds zero, one or two names.
            var phones_Types = BytesConvertUtilities.GetTwoIntFromTwo4BitIndexes(data[4]);
            var list = new List<string>();

            if (phones_Types[0] < StaticData.Phones_type_names.Length)
            {
                list.Add(StaticData.Phones_type_names[phones_Types[0]]);
            }

            if (phones_Types[1] < StaticData.Phones_type_names.Length)
            {
                list.Add(StaticData.Phones_type_names[phones_Types[1]]);
            }

            return list.ToArray();
        }

        private static string GetProductName(byte[] data)
        {
            // Byte 5 indexes Product_type_names, and an index past the end gives null.
            var productNameKey = BytesConvertUtilities.GetIntFromBytes(data[5]);

            if (productNameKey < StaticData.Product_type_names.Length)
            {
                return StaticData.Product_type_names[productNameKey];
            }

            return null;
        }

        private static DateTime HandleCalibrationDate(byte[] data)
        {
            // Bits 11 to 15 hold the day, bits 7 to 10 the month minus one, and the low six bits
            // the year minus 2000, so the year spans 2000 to 2063.
            var int16 = BytesConvertUtilities.GetIntFromBytes(data[6], data[7]);
            var calibration_Day = (int16 & 0xF800) >> 11;
            var calibration_Month = ((int16 & 0x780) >> 7) + 1;
            var calibration_Year = (int16 & 0x3F) + 2000;

            // A day of 0 or a month above 12 makes the DateTime constructor throw, and the catch
            // swaps in a fixed fallback date rather than failing the whole decode.
            try
            {
                return new DateTime(calibration_Year, calibration_Month, calibration_Day);
            }
            catch (Exception)
            {
                return new DateTime(2000, 1, 1);
            }
        }

        private static DeviceSettings HandleDevice116(byte[] data)
        {
            var phonesType = GetPhonesType(data);
            var serialNumber = BytesConvertUtilities.GetIntFromBytes(data[1], data[2]);
            // SPI is bit 1 of byte 3, so 0x02 or 0x03 sets it and 0x01 does not.
            var spiOn = (data[3] & 0x02) != 0;

            // This layout carries no product name or calibration date, so they are passed as null
            // and default(DateTime).
            return new DeviceSettings(
                phonesType,
                serialNumber,
                spiOn,
                null,
                default);
        }

        private static DeviceSettings HandleDevice270(byte[] data)
        {
            var phonesType = GetPhonesType(data);
            var serialNumber = BytesConvertUtilities.GetIntFromBytes(data[1], data[2]);
            var spiOn = (data[3] & 0x02) != 0;
            var productName = GetProductName(data);
            var calibrationDate = HandleCalibrationDate(data);

            return new DeviceSettings(
                phonesType,
                serialNumber,
                spiOn,
                productName,
                calibrationDate);
        }
    }
}
