namespace ObdeVex.Modules.Kiosk.Tools
{
    /// <summary>
    /// Error texts the kiosk shows in its error popup. The UI strings (038) hold no text for these,
    /// so they are in English.
    /// </summary>
    public static class WellKnownErrorMessages
    {
        /// <summary>
        /// Shown when the device's calibration date is more than 10 years old, which the kiosk
        /// takes for a corrupted firmware (CorruptedFirmwareChecker).
        /// </summary>
        public const string DeviceFirmwareCorrupted = "The device firmware is corrupted and the device cannot be used. Please contact your supplier.";
    }
}
