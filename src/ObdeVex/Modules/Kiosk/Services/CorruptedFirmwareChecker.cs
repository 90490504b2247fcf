/*
 * Reports a device as corrupted when its calibration date plus ten years falls before today.
 */
namespace ObdeVex.Modules.Kiosk.Services
{
    using System;
    using TeslaIntegration.Interfaces;

    public class CorruptedFirmwareChecker
    {
        public bool IsFirmwareCorrupted(IDevice device)
        {
            return device.GetCalibrationDate().AddYears(10) < DateTime.Today;
        }
    }
}
