/*
 * Decides whether the selected slide may be deleted from the presented list.
 */
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Modules.Kiosk.ViewModels;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class DeleteSelectedSlideRules : IDeleteSelectedSlideRules
    {
        public bool CanBeSelectedSlideDeleted(IList<BindableBase> presentedViews, BindableBase selectedView)
        {
            var selectedViewIndex = presentedViews.IndexOf(selectedView);
            // Test slides skip the index check: one is deletable only while no pass or audiogram
            // slide is anywhere in the list.
            if (selectedView is TestViewModel)
            {
                return !presentedViews.Any(slide => slide is PassViewModel || slide is AudiogramViewModel);
            }

            // Other slides must be present and neither first nor last; with four slides only
            // indexes 1 and 2 pass.
            return selectedViewIndex != -1
                   && selectedViewIndex != 0
                   && selectedViewIndex != presentedViews.Count - 1;
        }
    }
}
