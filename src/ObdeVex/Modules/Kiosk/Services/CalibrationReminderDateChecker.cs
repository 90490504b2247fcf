/*
 * Shows a calibration reminder popup once a stored reminder date has come.
 * CheckCalibrationReminderDate reads the flag and the date from the calibration settings service.
 * When both conditions hold, it passes an error-message view model with the localized reminder
 * text to the popup controller.
 */
namespace ObdeVex.Modules.Kiosk.Services
{
    using System;
    using System.Windows.Threading;
    using ObdeVex.Modules.Common.Popup.Abstract;
    using ObdeVex.Modules.Kiosk.Services.Abstract;
    using ObdeVex.Modules.Kiosk.ViewModels;

    public class CalibrationReminderDateChecker
    {
        private ICalibraitonSettingsService calibraitonSettingsService;
        private IPopupController popupController;

        public CalibrationReminderDateChecker(
            ICalibraitonSettingsService calibraitonSettingsService,
            IPopupController popupController)
        {
            this.calibraitonSettingsService = calibraitonSettingsService;
            this.popupController = popupController;
        }

        public void CheckCalibrationReminderDate()
        {
            // Both must hold: the flag is enabled and the date is today or earlier, so a date even
            // one day ahead shows nothing.
            if (this.calibraitonSettingsService.CheckCalibrationReminderDateOnStart
                && this.calibraitonSettingsService.CalibrationReminderDate <= DateTime.Today)
            {
                // Runs the pop synchronously on the calling thread's dispatcher, which
                // Dispatcher.CurrentDispatcher returns, creating one if that thread has none.
                Dispatcher.CurrentDispatcher.Invoke(
                    () =>
                    {
                        this.popupController.Pop(new ErrorMessageViewModel(I18nResources.Properties.Resources.Time_to_calibrate_your_device));
                    });
            }
        }
    }
}
