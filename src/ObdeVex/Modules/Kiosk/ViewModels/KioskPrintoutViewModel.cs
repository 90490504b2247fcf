/*
 * Builds the data bound by the kiosk test printout from one audiometry test, the printout settings
 * and the auto-test frequency settings, all in the constructor. Every reading set becomes a tone
 * chart view model, and the left and right air-conduction sets are picked out of these for the ear
 * charts. The settings' mail attachment mode splits the work: simple mode reduces the test to one
 * combined result, while full mode fills the test date and, when enabled, a PHL value. Device
 * details, noise level and pass levels are then set, and several Show flags tell the view which
 * sections to print.
 */
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using Prism.Mvvm;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class KioskPrintoutViewModel : BindableBase
    {
        /// <summary>
        /// Initialised here so the collection exists even when the protected constructor is used.
        /// </summary>
        private ObservableCollection<NameValuePair> patientCustomInputs = new ObservableCollection<NameValuePair>();

        private bool showNoiseLevel;
        private ObservableCollection<BaseReadingSetViewModel> leftAirTests;
        private string passText;
        private bool showPHL;
        private double? phl;
        private string referralText;
        private ObservableCollection<BaseReadingSetViewModel> rightAirTests;
        private bool simpleMode;
        private bool showDeviceDetails;
        private DateTime deviceCallibrationDate;
        private DateTime conductionDate;
        private int deviceSerialNumber;
        private bool displayTestParameters;
        private bool isPassLevelsVisible;
        private int averageNoiseLevel;
        private Dictionary<ushort, short> passLevels;
        private SimpleTestResult simpleTestResult;
        private ObservableCollection<BaseReadingSetViewModel> tests;

        public KioskPrintoutViewModel(IKioskPrintoutSettingsService kioskPrintoutSettingsService,
            AudiometryTest audiometryTest,
            IEnumerable<DisplayNameAndValuePair> patientData,
            SimpleTestResultsCalculator simpleTestResultsCalculator,
            PhlCalculator phlCalculator,
            IAutoTestSettingService autoTestSettingService)
        {
            // Only this service is checked; it is read throughout the constructor.
            if (kioskPrintoutSettingsService == null)
            {
                throw new ArgumentNullException(nameof(kioskPrintoutSettingsService));
            }

            Tests = new ObservableCollection<BaseReadingSetViewModel>();
            // Each set gets its own BasicTestColorProvider, and the order of Tests follows
            // ReadingSets.
            Tests.AddRange(audiometryTest.ReadingSets.Select(e => new ToneReadingSetViewModel(e, new BasicTestColorProvider())));

            // These two collections are filtered copies made once, so later changes to Tests do
            // not reach them.
            LeftAirTests = new ObservableCollection<BaseReadingSetViewModel>(
                Tests.Where(e => e.Ear == Domain.Ear.Left && e.ConductionType == ConductionType.Air));
            RightAirTests = new ObservableCollection<BaseReadingSetViewModel>(
                Tests.Where(e => e.Ear == Domain.Ear.Right && e.ConductionType == ConductionType.Air));

            // Each patient data entry becomes a NameValuePair with its display name and value, in
            // input order.
            foreach (var item in patientData)
            {
                patientCustomInputs.Add(
                    new NameValuePair
                    {
                        Name = item.DisplayName,
                        Value = item.Value
                    });
            }

            IsSimpleMode = kioskPrintoutSettingsService.Mode == MailAttachmentMode.Simple;
            // Only the first air-conduction set per ear feeds the simple result and PHL; further
            // sets for the same ear appear only in the chart collections.
            var leftTest = audiometryTest.ReadingSets.FirstOrDefault(e => e.ConductionType == ConductionType.Air && e.Ear == Domain.Ear.Left);
            var rightTest = audiometryTest.ReadingSets.FirstOrDefault(e => e.ConductionType == ConductionType.Air && e.Ear == Domain.Ear.Right);
            if (IsSimpleMode)
            {
                // An ear with no air reading set counts as Pass, so a test with no air sets at all
                // prints Pass.
                var leftSimpleResult = SimpleTestResult.Pass;
                var rightSimpleResult = SimpleTestResult.Pass;

                if (leftTest != null)
                {
                    leftSimpleResult = simpleTestResultsCalculator.CalculateSimpleTestResult(leftTest);
                }
                // In the combination below, left Pass and right Refer differ and give Refer, while
                // two equal results of any value pass through unchanged.
                if (rightTest != null)
                {
                    rightSimpleResult = simpleTestResultsCalculator.CalculateSimpleTestResult(rightTest);
                }

                // If both readings pass, then show "Pass". Otherwise, show "Refer".
                SimpleTestResult = (leftSimpleResult == rightSimpleResult) ? leftSimpleResult : SimpleTestResult.Refer;
            }
            else
            {
                // The test date is only filled in full mode; in simple mode ConductionDate keeps
                // its default value.
                ConductionDate = audiometryTest.DateOfTest;

                if (kioskPrintoutSettingsService.CalculatePhl)
                {
                    // When an ear has no air set, its slot in this list is null, and the
                    // calculator receives both slots as they are.
                    var readingSets = new List<ReadingSet> { leftTest, rightTest };
                    PHL = phlCalculator.CalculatePhl(readingSets);

                    // ShowPHL follows whether the calculator produced a value, so a null PHL hides
                    // the row even when calculation is enabled.
                    ShowPHL = PHL.HasValue;
                }
            }

            PassText = kioskPrintoutSettingsService.PassText;
            ReferralText = kioskPrintoutSettingsService.ReferText;

            // Without device settings the calibration date and serial number stay at their
            // defaults and the section is hidden.
            if (audiometryTest.DeviceSettings == null)
            {
                ShowDeviceDetails = false;
            }
            else
            {
                DeviceCallibrationDate = audiometryTest.DeviceSettings.CalibrationDate;
                DeviceSerialNumber = audiometryTest.DeviceSettings.SerialNumber;
                // Device details print only in full mode and only when the settings ask for them.
                ShowDeviceDetails = kioskPrintoutSettingsService.ModelOneDetailsOnPrintout && !IsSimpleMode;
            }

            // The assignment inside the condition stores the combined flag in ShowNoiseLevel and
            // also serves as the test, so the level is copied only when it exists and is enabled;
            // if the average has a fraction, the int cast drops it.
            if (ShowNoiseLevel = audiometryTest.AverageNoise.HasValue && kioskPrintoutSettingsService.ShowAverageNoiseLevel)
            {
                AverageNoiseLevel = (int)audiometryTest.AverageNoise.Value;
            }

            // Example: full mode with PHL hidden and noise shown gives true, while simple mode
            // always gives false.
            DisplayTestParameters = (ShowPHL || ShowNoiseLevel) && !IsSimpleMode;

            // Keeps only frequencies that are both presented and pass-level enabled, keyed by
            // frequency; ToDictionary throws if two such entries share a frequency.
            PassLevels = autoTestSettingService.Frequencies
                .Where(f => f.IsPresented && f.IsPassLevelEnabled)
                .ToDictionary(t => (ushort)t.Frequency, t => (short)t.PassLevel);
            // Visibility comes from the printout settings alone, whether or not PassLevels has
            // entries.
            IsPassLevelsVisible = kioskPrintoutSettingsService.IsPassLevelsVisible;
        }

        /// <summary>
        /// Leaves every value at its default apart from the empty patient input collection, letting
        /// derived types skip the building work.
        /// </summary>
        protected KioskPrintoutViewModel()
        {
        }

        public ObservableCollection<NameValuePair> PatientCustomInputs
        {
            get { return patientCustomInputs; }
            set { SetProperty(ref patientCustomInputs, value); }
        }

        public bool ShowNoiseLevel
        {
            get { return showNoiseLevel; }
            set { SetProperty(ref showNoiseLevel, value); }
        }
        public bool IsPassLevelsVisible
        {
            get { return isPassLevelsVisible; }
            set { SetProperty(ref isPassLevelsVisible, value); }
        }

        public int AverageNoiseLevel
        {
            get { return averageNoiseLevel; }
            set { SetProperty(ref averageNoiseLevel, value); }
        }

        public DateTime ConductionDate
        {
            get { return conductionDate; }
            set { SetProperty(ref conductionDate, value); }
        }

        public bool ShowDeviceDetails
        {
            get { return showDeviceDetails; }
            set { SetProperty(ref showDeviceDetails, value); }
        }

        public DateTime DeviceCallibrationDate
        {
            get { return deviceCallibrationDate; }
            set { SetProperty(ref deviceCallibrationDate, value); }
        }

        public int DeviceSerialNumber
        {
            get { return deviceSerialNumber; }
            set { SetProperty(ref deviceSerialNumber, value); }
        }

        public bool IsSimpleMode
        {
            get { return simpleMode; }
            set { SetProperty(ref simpleMode, value); }
        }

        public ObservableCollection<BaseReadingSetViewModel> LeftAirTests
        {
            get { return leftAirTests; }
            set { SetProperty(ref leftAirTests, value); }
        }

        public string PassText
        {
            get { return passText; }
            set { SetProperty(ref passText, value); }
        }

        public Dictionary<ushort, short> PassLevels
        {
            get { return passLevels; }
            set { SetProperty(ref passLevels, value); }
        }
        public bool ShowPHL
        {
            get { return showPHL; }
            set { SetProperty(ref showPHL, value); }
        }

        public double? PHL
        {
            get { return phl; }
            set { SetProperty(ref phl, value); }
        }

        public string ReferralText
        {
            get { return referralText; }
            set { SetProperty(ref referralText, value); }
        }

        public bool DisplayTestParameters
        {
            get { return displayTestParameters; }
            set { SetProperty(ref displayTestParameters, value); }
        }

        public ObservableCollection<BaseReadingSetViewModel> RightAirTests
        {
            get { return rightAirTests; }
            set { SetProperty(ref rightAirTests, value); }
        }

        public SimpleTestResult SimpleTestResult
        {
            get { return simpleTestResult; }
            set { SetProperty(ref simpleTestResult, value); }
        }

        public ObservableCollection<BaseReadingSetViewModel> Tests
        {
            get { return tests; }
            set { SetProperty(ref tests, value); }
        }
    }

    /// <summary>
    /// Plain holder for one patient data row on the printout, filled from a
    /// DisplayNameAndValuePair.
    /// </summary>
    public class NameValuePair
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
