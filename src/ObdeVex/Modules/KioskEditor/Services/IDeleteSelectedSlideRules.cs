/*
 * Contract that decides whether the selected slide may be deleted from the list of presented
 * views.
 */
using System.Collections.Generic;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.Services
{
	public interface IDeleteSelectedSlideRules
	{
		bool CanBeSelectedSlideDeleted(IList<BindableBase> presentedViews, BindableBase selectedView);
	}
}
