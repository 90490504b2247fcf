/*
 * Pass screen. After the base evaluation, if the test did not pass, it immediately requests
 * ForwardId to hand over to the next screen. Its Forward command requests ForwardId + 1, one past
 * the next screen, so a user who passed skips the refer screen.
 */
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Kiosk.Services;
using Prism.Commands;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class PassViewModel : PassReferViewModel
    {
        public PassViewModel(IPatientInformationService patientInformationService, AmpliTestLoader ampliTestLoader, SimpleTestResultsCalculator simpleTestResultsCalculator) : base(patientInformationService, ampliTestLoader, simpleTestResultsCalculator)
        {
            Forward = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(ForwardId + 1))); //Skip refer textBlock
            Back = new DelegateCommand(() => OnChangeViewRequest(new ChangeViewRequestEventsArgs(BackId)));
        }

        public PassViewModel() : base(null, null, null)
        {
        }

        protected override void IsActiveChanged()
        {
            // The base runs first so TestPassed reflects the current test before it is checked.
            base.IsActiveChanged();
            if (IsActive && TestPassed == false)
            {
                OnChangeViewRequest(new ChangeViewRequestEventsArgs(ForwardId)); // go to the next view - skip pass
            }
        }
    }
}
