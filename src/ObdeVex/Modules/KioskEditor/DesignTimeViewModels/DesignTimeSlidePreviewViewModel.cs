/*
 * Subclass of SlidePreviewViewModel whose constructor sets SelectedSlide to a new
 * DesignTimeStartScreenViewModel, so the preview starts with a slide.
 */
using ObdeVex.Modules.Kiosk.DesignTimeViewModels;
using ObdeVex.Modules.KioskEditor.ViewModels;

namespace ObdeVex.Modules.KioskEditor.DesignTimeViewModels
{
	class DesignTimeSlidePreviewViewModel : SlidePreviewViewModel
	{
		public DesignTimeSlidePreviewViewModel()
		{
			SelectedSlide = new DesignTimeStartScreenViewModel();
		}
	}
}
