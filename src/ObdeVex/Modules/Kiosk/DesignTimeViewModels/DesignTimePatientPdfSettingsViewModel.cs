/*
 * Creates the patient PDF settings view model with both dependencies passed as null.
 */
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    internal class DesignTimePatientPdfSettingsViewModel : PatientPdfSettingsViewModel
    {
        public DesignTimePatientPdfSettingsViewModel()
            : base(null, null)
        {
        }
    }
}
