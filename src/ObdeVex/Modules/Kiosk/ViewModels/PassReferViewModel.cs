/*
 * Shared base of the pass and refer screens. On activation it takes the patient's current staging
 * test, loads it as an audiometry test and decides pass or refer from each ear's air-conduction
 * reading set. The verdict is stored in the static TestPassed, which both subclasses check in
 * their own IsActiveChanged after calling this one. Navigation commands and ids are set by the
 * subclasses or from outside.
 */
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Services;
using Prism.Commands;
using System.Linq;
using System.Windows.Input;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class PassReferViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so the pass and refer screens read one shared verdict; each instance still
        /// evaluates a new test on its own, and the latest evaluation overwrites the value.
        /// </summary>
        protected static bool TestPassed { get; set; }
        private readonly AmpliTestLoader ampliTestLoader;
        private ICommand back;
        private int backId;
        private string buttonForwardText;
        private ICommand forward;
        private int forwardId;
        private string mainText;
        private readonly IPatientInformationService patientInformationService;
        private readonly SimpleTestResultsCalculator simpleTestResultsCalculator;
        private StagingTest test;

        public PassReferViewModel(IPatientInformationService patientInformationService, AmpliTestLoader ampliTestLoader, SimpleTestResultsCalculator simpleTestResultsCalculator)
        {
            this.patientInformationService = patientInformationService;
            this.ampliTestLoader = ampliTestLoader;
            this.simpleTestResultsCalculator = simpleTestResultsCalculator;
        }

        public ICommand Back
        {
            get => back;
            set => SetProperty(ref back, value);
        }

        public int BackId
        {
            get => backId;
            set => SetProperty(ref backId, value);
        }

        public string ButtonForwardText
        {
            get => buttonForwardText;
            set => SetProperty(ref buttonForwardText, value);
        }

        public ICommand Forward
        {
            get => forward;
            set => SetProperty(ref forward, value);
        }

        public int ForwardId
        {
            get => forwardId;
            set => SetProperty(ref forwardId, value);
        }

        public string MainText
        {
            get => mainText;
            set => SetProperty(ref mainText, value);
        }

        protected override void IsActiveChanged()
        {
            if (IsActive)
            {
                Test = patientInformationService.Test;
            }
        }
        /// <summary>
        /// A null or repeated test is skipped, so TestPassed keeps the value from the last
        /// evaluation.
        /// </summary>
        private StagingTest Test
        {
            set
            {
                if (test != value && value != null)
                {
                    test = value;
                    EvalueteTestPassed(test);
                }
            }
        }

        private void EvalueteTestPassed(StagingTest stagingTest)
        {
            // If loading fails, the result is a refer.
            TestPassed = false;
            // If loading fails, TestPassed stays false and the outcome is refer.
            if (ampliTestLoader.TryLoadTest(stagingTest.Data, out AudiometryTest audiometryTest))
            {
                // Only the first air-conduction set per ear is considered; other conduction types
                // are ignored.
                ReadingSet rightEar = audiometryTest.ReadingSets.FirstOrDefault(e => e.ConductionType == ConductionType.Air && e.Ear == Domain.Ear.Right);
                ReadingSet leftEar = audiometryTest.ReadingSets.FirstOrDefault(e => e.ConductionType == ConductionType.Air && e.Ear == Domain.Ear.Left);
                // An ear without an air set counts as passing. For example, a test with only a
                // right-ear air set that passes yields TestPassed true, and a loaded test with no
                // air sets at all also passes.
                SimpleTestResult rightEarTestResult = SimpleTestResult.Pass;
                SimpleTestResult leftEarTestResult = SimpleTestResult.Pass;
                if (rightEar != null)
                {
                    rightEarTestResult = simpleTestResultsCalculator.CalculateSimpleTestResult(rightEar);
                }
                if (leftEar != null)
                {
                    leftEarTestResult = simpleTestResultsCalculator.CalculateSimpleTestResult(leftEar);
                }
                // Both ears must pass: right Pass with left anything else gives false.
                TestPassed = rightEarTestResult == SimpleTestResult.Pass && leftEarTestResult == SimpleTestResult.Pass;
            }
        }
    }
}
