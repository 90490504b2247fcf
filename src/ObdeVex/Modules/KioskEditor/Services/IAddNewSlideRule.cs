/*
 * Contract that decides whether a new slide may be added, given the presented views and the
 * current selection.
 */
using Prism.Mvvm;
using System.Collections.Generic;

namespace ObdeVex.Modules.KioskEditor.Services
{
	public interface IAddNewSlideRule
	{
		bool CanAddSlide(IList<BindableBase> presentedViews, BindableBase selectedView);
	}
}
