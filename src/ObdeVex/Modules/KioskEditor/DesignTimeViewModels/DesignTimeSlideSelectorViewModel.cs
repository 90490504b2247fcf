/*
 * Subclass of SlideSelectorViewModel whose constructor fills PresentedViews with three slide view
 * models: a start screen, a text slide and a patient form. They are appended in that order, so the
 * start screen is first in the list.
 */
using ObdeVex.Modules.Kiosk.DesignTimeViewModels;
using ObdeVex.Modules.KioskEditor.ViewModels;

namespace ObdeVex.Modules.KioskEditor.DesignTimeViewModels
{
	public class DesignTimeSlideSelectorViewModel : SlideSelectorViewModel
	{
		public DesignTimeSlideSelectorViewModel()
		{
			PresentedViews.Add(new DesignTimeStartScreenViewModel());
			PresentedViews.Add(new DesignTimeTextViewModel());
			PresentedViews.Add(new DesignTimePatientFormViewModel());
		}
	}
}
