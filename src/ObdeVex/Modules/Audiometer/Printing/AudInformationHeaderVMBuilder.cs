using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.ViewModels;

namespace ObdeVex.Modules.Audiometer.Printing
{
    /// <summary>
    /// Builds the information header of an audiogram printout: patient, examiner, test date and
    /// the audiometer the test was made on.
    /// </summary>
    public class AudInformationHeaderVMBuilder
    {
        private readonly AudiogramParser audiogramParser;
        private readonly ILocalizationService localizationService;

        public AudInformationHeaderVMBuilder(AudiogramParser audiogramParser, ILocalizationService localizationService)
        {
            this.audiogramParser = audiogramParser;
            this.localizationService = localizationService;
        }

        /// <summary>
        /// The examiner of a stored test is the one it was saved with; otherwise the selected
        /// examiner. Device data is shown only when the test data holds device settings.
        /// </summary>
        public InformationHeaderViewModel Build(StagingTest test, IDatabaseProvider databaseProvider, IPrintoutSettingsService printoutSettingsService)
        {
            var header = new InformationHeaderViewModel
            {
                ConductionDate = test.Date,
                CalibrationDateVisibility = printoutSettingsService.CalibrationDateVisibility,
                IsRightToLeftFlowDirectionLanguageSet = localizationService?.GetCurrentCultureInfo().TextInfo.IsRightToLeft ?? false
            };

            if (test.Patient != null)
            {
                header.PatientName = $"{test.Patient.FirstName} {test.Patient.LastName}".Trim();
                header.PatientBirthDate = test.Patient.BirthDate;
            }

            var examiner = test.IsReadOnly && test.Examiner != null ? test.Examiner : databaseProvider?.Database?.SelectedExaminer;
            header.ExaminerName = examiner?.Name;

            if (audiogramParser.TryParse(test.Data, out AudiometryTest audiometryTest) && audiometryTest.DeviceSettings != null)
            {
                var deviceSettings = audiometryTest.DeviceSettings;
                header.IsDeviceDataAvailable = true;
                header.CalibrationDate = deviceSettings.CalibrationDate;
                header.ProductType = deviceSettings.ProductName;
                header.SerialNumber = deviceSettings.SerialNumber.ToString();
                header.PhoneType1 = deviceSettings.PhonesType1;
                header.PhoneType2 = deviceSettings.PhonesType2;
            }

            return header;
        }
    }
}
