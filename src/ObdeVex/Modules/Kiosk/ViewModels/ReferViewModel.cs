/*
 * Refer screen, the mirror of the pass screen. After the base evaluation, if the test passed, it
 * immediately requests BackId to return to the previous screen. Its Back command requests BackId -
 * 1, one before the previous screen, so leaving refer backwards skips the pass screen.
 */
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Kiosk.Services;
using Prism.Commands;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class ReferViewModel : PassReferViewModel
    {
        public ReferViewModel(IPatientInformationService patientInformationService, AmpliTestLoader ampliTestLoader, SimpleTestResultsCalculator simpleTestResultsCalculator) : base(patientInformationService, ampliTestLoader, simpleTestResultsCalculator)
        {
            Forward = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(ForwardId)));
            Back = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(BackId - 1))); //skip pass textBlock
        }

        public ReferViewModel() : base(null, null, null)
        {
        }

        protected override void IsActiveChanged()
        {
            // The base runs first so TestPassed is current before the redirect check.
            base.IsActiveChanged();
            if (IsActive && TestPassed)
            {
                OnChangeViewRequest(new ChangeViewRequestEventsArgs(BackId)); // go to the previous view - skip refer
            }
        }
    }
}
