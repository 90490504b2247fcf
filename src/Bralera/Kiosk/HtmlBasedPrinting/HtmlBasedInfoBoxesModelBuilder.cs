/*
 * Builds an HtmlBasedInfoBoxesModel from settings and measurements stored by chained With* calls;
 * each call returns the same builder, so their order does not matter. Build formats the test and
 * calibration dates with the culture from RegionalSettingCultureProvider. It always emits two
 * device rows and adds one test row for each enabled setting. Missing optional values become empty
 * strings rather than dropped rows.
 */
using ObdeVex.I18nResources.Properties;
using System;
using System.Collections.Generic;
using Bralera.Common.Services;

namespace Bralera.Kiosk.HtmlBasedPrinting
{
    public class HtmlBasedInfoBoxesModelBuilder
    {
        private bool calculatePhl;
        private DateTime? calibrationDate;
        private Dictionary<string, string> localizedStringsDict;
        private double? noiseLevel;
        private IEnumerable<KeyValuePair<string, string>> patientData;
        private double? phl;
        private int? serialNumber;
        private bool showAverageNoiseLevel;
        private bool showDeviceDataBox;
        /// <summary>
        /// This field is not nullable, so if WithTestDate is never called, Build formats
        /// DateTime.MinValue.
        /// </summary>
        private DateTime testDate;

        public HtmlBasedInfoBoxesModel Build()
        {
            var htmlBasedInfoBoxesModel = new HtmlBasedInfoBoxesModel();

            htmlBasedInfoBoxesModel.PatientData = this.patientData;
            // The "g" format gives a short date followed by a short time in the chosen culture.
            htmlBasedInfoBoxesModel.TestDate = this.testDate.ToString("g", RegionalSettingCultureProvider.CurrentCulture);
            // Both rows are always present, and a missing calibration date or serial number leaves
            // its value empty. The calibration date uses "d", which gives the date only.
            htmlBasedInfoBoxesModel.DeviceData = new KeyValuePair<string, string>[]
            {
                new KeyValuePair<string, string>(Resources.BEEP_calibration_date, calibrationDate.HasValue ? calibrationDate.Value.ToString("d", RegionalSettingCultureProvider.CurrentCulture) : string.Empty),
                new KeyValuePair<string, string>(Resources.Serial_number_Printout, serialNumber.HasValue ? serialNumber.ToString() : string.Empty)
            };

            htmlBasedInfoBoxesModel.TestData = new List<KeyValuePair<string, string>>();

            // The noise level was already floored by WithNoiseLevel, so 42.7 prints as "42 dB".
            // The interpolation formats the number with the current culture.
            if (showAverageNoiseLevel) { htmlBasedInfoBoxesModel.TestData.Add(new KeyValuePair<string, string>(Resources.Average_noise_level, noiseLevel.HasValue ? $"{noiseLevel.Value} dB" : string.Empty)); }
            if (calculatePhl) { htmlBasedInfoBoxesModel.TestData.Add(new KeyValuePair<string, string>(Resources.PHL, phl.HasValue ? $"{phl.Value}" : string.Empty)); }

            // The box needs an enabled setting and at least one value, but the two need not match.
            // With noise shown, PHL off, no noise level and phl 3, the box is shown holding one
            // noise row with an empty value.
            htmlBasedInfoBoxesModel.ShowTestDetailsBox = (showAverageNoiseLevel || calculatePhl) && (noiseLevel.HasValue || phl.HasValue);
            htmlBasedInfoBoxesModel.ShowDeviceDataBox = showDeviceDataBox;
            htmlBasedInfoBoxesModel.LocalizedStringsDict = localizedStringsDict;

            return htmlBasedInfoBoxesModel;
        }

        public HtmlBasedInfoBoxesModelBuilder WithCalculatePhlSetting(bool calculatePhl)
        {
            this.calculatePhl = calculatePhl;
            return this;
        }

        public HtmlBasedInfoBoxesModelBuilder WithCalibrationDate(DateTime? calibrationDate)
        {
            this.calibrationDate = calibrationDate;
            return this;
        }

        public HtmlBasedInfoBoxesModelBuilder WithLocalizedStringsDict(Dictionary<string, string> localizedStringsDict)
        {
            this.localizedStringsDict = localizedStringsDict;
            return this;
        }

        public HtmlBasedInfoBoxesModelBuilder WithNoiseLevel(double? noiseLevel)
        {
            // Math.Floor rounds toward negative infinity, so 42.7 becomes 42 and -0.5 becomes -1;
            // null passes through unchanged.
            this.noiseLevel = noiseLevel.HasValue ? Math.Floor(noiseLevel.Value) : noiseLevel;
            return this;
        }
        public HtmlBasedInfoBoxesModelBuilder WithPatientData(IEnumerable<KeyValuePair<string, string>> patientData)
        {
            this.patientData = patientData;
            return this;
        }

        public HtmlBasedInfoBoxesModelBuilder WithPHL(double? phl)
        {
            this.phl = phl;
            return this;
        }

        public HtmlBasedInfoBoxesModelBuilder WithSerialNumber(int? serialNumber)
        {
            this.serialNumber = serialNumber;
            return this;
        }

        public HtmlBasedInfoBoxesModelBuilder WithShowDeviceBoxSetting(bool showDeviceDataBox)
        {
            this.showDeviceDataBox = showDeviceDataBox;
            return this;
        }

        public HtmlBasedInfoBoxesModelBuilder WithTestDate(DateTime testDate)
        {
            this.testDate = testDate;
            return this;
        }

        public HtmlBasedInfoBoxesModelBuilder WitShowAverageNoiseLevelSetting(bool showAverageNoiseLevel)
        {
            this.showAverageNoiseLevel = showAverageNoiseLevel;
            return this;
        }
    }
}
