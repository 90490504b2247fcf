/*
 * Mutable description of a device: name, optional calibration time and serial number.
 */
namespace ObdeVex.Model.Audiometry
{
    using System;

    [Serializable]
    public class TestDevice
    {
        public string DeviceName { get; set; }

        public DateTime? CalibratedAt { get; set; }
        public string SerialNumber { get; set; }
    }
}
