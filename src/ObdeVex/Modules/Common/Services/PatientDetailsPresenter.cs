/*
 * Asks the injected popup controller to present the patient details popup, naming it by its view
 * model type instead of passing a ready-made instance.
 */
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.ViewModels;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// Opens the patient details popup.
    /// </summary>
    public class PatientDetailsPresenter
    {
        private readonly IPopupController popupController;

        public PatientDetailsPresenter(IPopupController popupController)
        {
            this.popupController = popupController;
        }

        public void PopPatientDetailsView()
        {
            popupController.Pop<PatientsDetailsViewModel>();
        }
    }
}
