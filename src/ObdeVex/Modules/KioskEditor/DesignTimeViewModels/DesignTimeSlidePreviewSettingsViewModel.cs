/*
 * Empty subclass of SlidePreviewSettingsViewModel that inherits all its behaviour unchanged.
 */
using ObdeVex.Modules.KioskEditor.ViewModels;

namespace ObdeVex.Modules.KioskEditor.DesignTimeViewModels
{
	public class DesignTimeSlidePreviewSettingsViewModel : SlidePreviewSettingsViewModel
	{
	}
}
