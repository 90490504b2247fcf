/*
 * Sets only the License text on the otherwise default help settings view model.
 */
namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeHelpExtendedSettingsViewModel : Modules.Kiosk.ViewModels.Settings.HelpExtendedSettingsViewModel
    {
        public DesignTimeHelpExtendedSettingsViewModel() : base()
        {
            License = "Licence";
        }
    }
}
