/*
 * Fills the patient form with a sample header, a button label and one labelled text input.
 */
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimePatientFormViewModel : PatientFormViewModel
    {
        public DesignTimePatientFormViewModel()
            : base(null, null)
        {
            HeaderViewModel = new DesignTimeHeaderViewModel();
            ButtonText = "Next";
            // The input is built with two null dependencies and a preset value.
            Inputs.Add(new TextInputViewModel(null, null) { Label = "Name", TextInput = "TextInput" });
        }
    }
}
