/*
 * Calibration reminder date, whether it is checked on start, and saving.
 */
using System;

namespace ObdeVex.Modules.Kiosk.Services.Abstract
{
    public interface ICalibraitonSettingsService
    {
        DateTime CalibrationReminderDate { get; set; }
        bool CheckCalibrationReminderDateOnStart { get; set; }
        void Save();
    }
}
