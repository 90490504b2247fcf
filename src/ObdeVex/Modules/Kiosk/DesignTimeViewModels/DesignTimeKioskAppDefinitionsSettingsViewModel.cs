/*
 * Creates the definitions settings view model with both dependencies passed as null.
 */
namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeKioskAppDefinitionsSettingsViewModel : Modules.Kiosk.ViewModels.Settings.KioskAppDefinitionsSettingsViewModel
    {
        public DesignTimeKioskAppDefinitionsSettingsViewModel()
            : base(null, null) { }
    }
}
