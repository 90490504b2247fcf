using ObdeVex.AutoTestTools.Services;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.Tools;

namespace ObdeVex.Modules.Kiosk.Services
{
    /// <summary>
    /// Writes the values of a settings service into one slide element as named properties; each
    /// overload covers one kind of settings and only sets properties, never clearing others.
    /// </summary>
    public class SettingsDescryptorBuilder
    {
        private SlideElement target;

        /// <summary>
        /// The target is expected to be non-null; every FillSettings call writes to it without a
        /// check.
        /// </summary>
        public SettingsDescryptorBuilder(SlideElement target)
        {
            this.target = target;
        }

        /// <summary>
        /// Mailbox settings, including the password, are written as plain property values alongside
        /// the other settings.
        /// </summary>
        public void FillSettings(IMailboxSettingsService settingsService)
        {
            NestedSettingsDescryptorHelper.SetAdditionalReceivers(settingsService, target);
            target.SetPropertyValue(PresetSettingsNames.SmtpEmail, settingsService.EmailAddress);
            target.SetPropertyValue(PresetSettingsNames.SmtpPassword, settingsService.Password);
            target.SetPropertyValue(PresetSettingsNames.SmtpAddres, settingsService.SmtpAddress);
            target.SetPropertyValue(PresetSettingsNames.SmtpPort, settingsService.SmtpPort);
            target.SetPropertyValue(PresetSettingsNames.SmtpUseSSlTsl, settingsService.UseSSL);
            target.SetPropertyValue(PresetSettingsNames.MailboxMode, settingsService.MailboxMode);
            target.SetPropertyValue(PresetSettingsNames.BeepMailApiUrl, settingsService.BeepMailApiUrl);
        }

        public void FillSettings(IAutoTestSettingService presetAutoTestSettingsService)
        {
            // Frequencies are stored as nested children by the helper rather than as a flat
            // property.
            NestedSettingsDescryptorHelper.SetFrequencies(presetAutoTestSettingsService, target);
            target.SetPropertyValue(PresetSettingsNames.TestStartingLevel, presetAutoTestSettingsService.TestStartingLevel);
            target.SetPropertyValue(PresetSettingsNames.MinimalThreshold, presetAutoTestSettingsService.MinimalThreshold);
            // Always saved as the numeric limit under this name, the key the auto-test loader
            // checks first; the enum noise level is not written here.
            target.SetPropertyValue("AcceptableNoiseLimit", presetAutoTestSettingsService.AcceptableNoiseLimit);
            target.SetPropertyValue(PresetSettingsNames.Is1kHzRetestingEnabled, presetAutoTestSettingsService.Retesting1kHz);
            target.SetPropertyValue(PresetSettingsNames.WHTestMethod, presetAutoTestSettingsService.WHTestMethod);
            target.SetPropertyValue(PresetSettingsNames.PulseTone, presetAutoTestSettingsService.PulseTone);
            target.SetPropertyValue(PresetSettingsNames.SelectedEar, presetAutoTestSettingsService.SelectedEar);
            target.SetPropertyValue(PresetSettingsNames.StepLevel, presetAutoTestSettingsService.StepLevel);
            target.SetPropertyValue(PresetSettingsNames.ShowTestedFrequency, presetAutoTestSettingsService.ShowTestedFrequency);
            target.SetPropertyValue(PresetSettingsNames.FrequencyRepeatNumber, presetAutoTestSettingsService.FrequencyRepeatNumber);
            target.SetPropertyValue(PresetSettingsNames.StopTestOnNoResponse, presetAutoTestSettingsService.StopTestOnNoResponse);
            target.SetPropertyValue(PresetSettingsNames.SimpleResultsPassCount, presetAutoTestSettingsService.SimpleResultsPassCount);
            // The value written is the one in the service, so a loaded 0 has already become 60 and
            // is stored as 60.
            target.SetPropertyValue(PresetSettingsNames.MaximumTestLevel, presetAutoTestSettingsService.MaximumTestLevel);
        }

        public void FillSettings(IPrintoutSettingsService presetPrintoutSettingsService)
        {
            target.SetPropertyValue(PresetSettingsNames.PrintoutAdditionalText, presetPrintoutSettingsService.PrintoutAdditionalText);
            target.SetPropertyValue(PresetSettingsNames.PrintoutHeaderText, presetPrintoutSettingsService.PrintoutHeaderText);
        }

        public void FillSettings(IKioskPrintoutSettingsService presetKioskPintoutSettingsService)
        {
            target.SetPropertyValue(PresetSettingsNames.KioskPrintoutMode, presetKioskPintoutSettingsService.Mode);
            target.SetPropertyValue(PresetSettingsNames.ResultsRetentionPeriod, presetKioskPintoutSettingsService.ResultsRetentionOption);
            target.SetPropertyValue(PresetSettingsNames.PassText, presetKioskPintoutSettingsService.PassText);
            target.SetPropertyValue(PresetSettingsNames.ReferText, presetKioskPintoutSettingsService.ReferText);
            target.SetPropertyValue(PresetSettingsNames.ReferPdfName, presetKioskPintoutSettingsService.ReferPdfName);
            target.SetPropertyValue(PresetSettingsNames.PassPdfName, presetKioskPintoutSettingsService.PassPdfName);
            target.SetPropertyValue(PresetSettingsNames.EmailBodyNew, presetKioskPintoutSettingsService.EmailBody);
            target.SetPropertyValue(PresetSettingsNames.EmailTitleNew, presetKioskPintoutSettingsService.EmailTitle);
            target.SetPropertyValue(PresetSettingsNames.UseCutomEmailContents, presetKioskPintoutSettingsService.UseCutomEmailContents);
            target.SetPropertyValue(PresetSettingsNames.CalculatePHL, presetKioskPintoutSettingsService.CalculatePhl);
            target.SetPropertyValue(PresetSettingsNames.IsPassLevelsVisible, presetKioskPintoutSettingsService.IsPassLevelsVisible);
            target.SetPropertyValue(PresetSettingsNames.ShowAverageNoiseLevel, presetKioskPintoutSettingsService.ShowAverageNoiseLevel);
            target.SetPropertyValue(PresetSettingsNames.ModelOneDetailsOnPrintout, presetKioskPintoutSettingsService.ModelOneDetailsOnPrintout);
            target.SetPropertyValue(PresetSettingsNames.KeepPdfUntilSent, presetKioskPintoutSettingsService.KeepPdfUntilSent);
        }

        /// <summary>
        /// The reminder date is stored as is, so an unset date is saved as DateTime.MinValue.
        /// </summary>
        public void FillSettings(Modules.Kiosk.Services.Abstract.ICalibraitonSettingsService presetCalibraitonSettingsService)
        {
            target.SetPropertyValue(PresetSettingsNames.CalibrationReminderDate, presetCalibraitonSettingsService.CalibrationReminderDate);
            target.SetPropertyValue(PresetSettingsNames.CheckCalibrationReminderDateOnStart, presetCalibraitonSettingsService.CheckCalibrationReminderDateOnStart);
        }

        public void FillSettings(Modules.Kiosk.Services.Abstract.IAppSettingsService appSettingsService)
        {
            target.SetPropertyValue(PresetSettingsNames.PinInSettings, appSettingsService.PinInSettings);
            target.SetPropertyValue(PresetSettingsNames.PinInPDF, appSettingsService.PinInPDF);
            target.SetPropertyValue(PresetSettingsNames.ResetTimeNew, appSettingsService.ResetTime);
        }
    }
}
