/*
 * Contract that decides whether the selected slide may move left or right among the presented
 * views.
 */
using System.Collections.Generic;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.Services
{
	public interface IMoveSelectedSlideRules
	{
		bool CanMoveLeft(IList<BindableBase> presentedViews, BindableBase selectedView);

		bool CanMoveRight(IList<BindableBase> presentedViews, BindableBase selectedView);
	}
}
