/*
 * Builds a MenuViewModel with null passed for each of its five constructor arguments.
 */
using ObdeVex.Modules.KioskEditor.ViewModels;

namespace ObdeVex.Modules.KioskEditor.DesignTimeViewModels
{
	public class DesignTimeMenuViewModel : MenuViewModel
	{
		public  DesignTimeMenuViewModel() : base(null, null, null, null, null) {}
	}
}
