/*
 * Copies values from settings services into one SlideElement as named properties, so a service's
 * Save can persist its state in the preset descriptor. The element is fixed at construction, and
 * each FillSettings overload writes a fixed set of keys for one service interface. C# picks the
 * overload from the argument's compile-time type, so a service passing itself selects the overload
 * for the interface it implements. For the auto-test and calibration services, the keys written
 * are the same ones their load code reads back.
 */
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.Tools;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class SettingsDescryptorBuilder
    {
        /// <summary>
        /// Every overload writes into this one element, so one builder can fill several services
        /// into the same preset element.
        /// </summary>
        private SlideElement target;

        public SettingsDescryptorBuilder(SlideElement target)
        {
            this.target = target;
        }

        /// <summary>
        /// The helper writes the receivers as nested data before the scalar keys. MailboxMode is
        /// passed as the enum value, while MailboxSettingsService keeps it as text in its Settings
        /// object.
        /// </summary>
        public void FillSettings(IMailboxSettingsService settingsService)
        {
            NestedSettingsDescryptorHelper.SetAdditionalReceivers(settingsService, target);
            target.SetPropertyValue(PresetSettingsNames.MailAddress, settingsService.EmailAddress);
            target.SetPropertyValue(PresetSettingsNames.MailPassword, settingsService.Password);
            target.SetPropertyValue(PresetSettingsNames.MailSmtpAddress, settingsService.SmtpAddress);
            target.SetPropertyValue(PresetSettingsNames.MailSmtpPort, settingsService.SmtpPort);
            target.SetPropertyValue(PresetSettingsNames.MailUseSSL, settingsService.UseSSL);
            target.SetPropertyValue(PresetSettingsNames.MailboxMode, settingsService.MailboxMode);
            target.SetPropertyValue(PresetSettingsNames.BeepMailApiUrl, settingsService.BeepMailApiUrl);
        }

        /// <summary>
        /// Frequencies go through the nested helper, and LoadData reads them back from the
        /// AutoTestFrequencies child. Each scalar is written even when it holds a default, so a
        /// MaximumTestLevel of 0 is stored as 0 and reloads as 60.
        /// </summary>
        public void FillSettings(IAutoTestSettingService presetAutoTestSettingsService)
        {
            NestedSettingsDescryptorHelper.SetFrequencies(presetAutoTestSettingsService, target);
            target.SetPropertyValue(PresetSettingsNames.AutoTestTestStartingLevel, presetAutoTestSettingsService.TestStartingLevel);
            target.SetPropertyValue(PresetSettingsNames.AutoTestMinimalThreshold, presetAutoTestSettingsService.MinimalThreshold);
            // Uses the same literal key that LoadData tries first, so after one save the
            // enum-level fallback is no longer read.
            target.SetPropertyValue("AcceptableNoiseLimit", presetAutoTestSettingsService.AcceptableNoiseLimit);
            target.SetPropertyValue(PresetSettingsNames.AutoTestRetesting1kHz, presetAutoTestSettingsService.Retesting1kHz);
            target.SetPropertyValue(PresetSettingsNames.AutoTestWHTestMethod, presetAutoTestSettingsService.WHTestMethod);
            target.SetPropertyValue(PresetSettingsNames.AutoTestPulseTone, presetAutoTestSettingsService.PulseTone);
            target.SetPropertyValue(PresetSettingsNames.AutoTestSelectedEar, presetAutoTestSettingsService.SelectedEar);
            target.SetPropertyValue(PresetSettingsNames.AutoTestStepLevel, presetAutoTestSettingsService.StepLevel);
            target.SetPropertyValue(PresetSettingsNames.AutoTestShowTestedFrequency, presetAutoTestSettingsService.ShowTestedFrequency);
            target.SetPropertyValue(PresetSettingsNames.AutoTestFrequencyRepeatNumber, presetAutoTestSettingsService.FrequencyRepeatNumber);
            target.SetPropertyValue(PresetSettingsNames.AutoTestStopTestOnNoResponse, presetAutoTestSettingsService.StopTestOnNoResponse);
            target.SetPropertyValue(PresetSettingsNames.AutoTestSimpleResultsPassCount, presetAutoTestSettingsService.SimpleResultsPassCount);
            target.SetPropertyValue(PresetSettingsNames.AutoTestMaximumTestLevel, presetAutoTestSettingsService.MaximumTestLevel);
        }

        /// <summary>
        /// Only the additional text and the header text are written for the general printout
        /// service.
        /// </summary>
        public void FillSettings(IPrintoutSettingsService presetPrintoutSettingsService)
        {
            target.SetPropertyValue(PresetSettingsNames.PrintoutAdditionalText, presetPrintoutSettingsService.PrintoutAdditionalText);
            target.SetPropertyValue(PresetSettingsNames.PrintoutHeaderText, presetPrintoutSettingsService.PrintoutHeaderText);
        }

        /// <summary>
        /// The PDF names are written under ReferFileName and PassFileName, and KeepPdfUntilSent
        /// under KeepPDFUntilSent, so the property names and key names differ in those places.
        /// </summary>
        public void FillSettings(IKioskPrintoutSettingsService presetKioskPintoutSettingsService)
        {
            target.SetPropertyValue(PresetSettingsNames.MailAttachmentMode, presetKioskPintoutSettingsService.Mode);
            target.SetPropertyValue(PresetSettingsNames.ResultsRetentionOption, presetKioskPintoutSettingsService.ResultsRetentionOption);
            target.SetPropertyValue(PresetSettingsNames.PassText, presetKioskPintoutSettingsService.PassText);
            target.SetPropertyValue(PresetSettingsNames.ReferText, presetKioskPintoutSettingsService.ReferText);
            target.SetPropertyValue(PresetSettingsNames.ReferFileName, presetKioskPintoutSettingsService.ReferPdfName);
            target.SetPropertyValue(PresetSettingsNames.PassFileName, presetKioskPintoutSettingsService.PassPdfName);
            target.SetPropertyValue(PresetSettingsNames.EmailBody, presetKioskPintoutSettingsService.EmailBody);
            target.SetPropertyValue(PresetSettingsNames.EmailTitle, presetKioskPintoutSettingsService.EmailTitle);
            target.SetPropertyValue(PresetSettingsNames.UseCutomEmailContents, presetKioskPintoutSettingsService.UseCutomEmailContents);
            target.SetPropertyValue(PresetSettingsNames.CalculatePhl, presetKioskPintoutSettingsService.CalculatePhl);
            target.SetPropertyValue(PresetSettingsNames.IsPassLevelsVisible, presetKioskPintoutSettingsService.IsPassLevelsVisible);
            target.SetPropertyValue(PresetSettingsNames.ShowAverageNoiseLevel, presetKioskPintoutSettingsService.ShowAverageNoiseLevel);
            target.SetPropertyValue(PresetSettingsNames.ModelOneDetailsOnPrintout, presetKioskPintoutSettingsService.ModelOneDetailsOnPrintout);
            target.SetPropertyValue(PresetSettingsNames.KeepPDFUntilSent, presetKioskPintoutSettingsService.KeepPdfUntilSent);
        }

        /// <summary>
        /// Writes the two values that PresetCalibraitonSettingsService.TryLoadData reads, under the
        /// same keys.
        /// </summary>
        public void FillSettings(Modules.Kiosk.Services.Abstract.ICalibraitonSettingsService presetCalibraitonSettingsService)
        {
            target.SetPropertyValue(PresetSettingsNames.CalibrationReminderDate, presetCalibraitonSettingsService.CalibrationReminderDate);
            target.SetPropertyValue(PresetSettingsNames.CheckCalibrationReminderDateOnStart, presetCalibraitonSettingsService.CheckCalibrationReminderDateOnStart);
        }

        /// <summary>
        /// Writes the two PIN options and the reset time under their PresetSettingsNames keys.
        /// </summary>
        public void FillSettings(Modules.Kiosk.Services.Abstract.IAppSettingsService appSettingsService)
        {
            target.SetPropertyValue(PresetSettingsNames.PinInSettings, appSettingsService.PinInSettings);
            target.SetPropertyValue(PresetSettingsNames.PinInPDF, appSettingsService.PinInPDF);
            target.SetPropertyValue(PresetSettingsNames.ResetTime, appSettingsService.ResetTime);
        }
    }
}
