/*
 * Builds a definition selector view model with null service dependencies, switches the selector on
 * and fills it with fourteen named sample definitions, so the list can be laid out without loaded
 * data.
 */
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeDefinitionSelectorViewModel : DefinitionSelectorViewModel
    {
        /// <summary>
        /// The three base dependencies are passed as null, and only property setters and the
        /// AvailableDefinitions collection are touched afterwards.
        /// </summary>
        public DesignTimeDefinitionSelectorViewModel() : base(null, null, null)
        {
            SelectorAvailable = true;

            // Each entry gets a null dependency and only a Name. The names vary in length and
            // spacing (single spaces, double spaces, one longer label) to show how labels of
            // different widths lay out.
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName1" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName2" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayNameLong 1" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  3" });

            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  4" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  5" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  6" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  7" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  8" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  9" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  10" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  11" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  12" });
            AvailableDefinitions.Add(new KioskAppDefinitionViewModel(null) { Name = "DisplayName  13" });
        }
    }
}
