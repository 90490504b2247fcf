/*
 * Decides whether the selected slide may move one place left or right, with the first and last
 * slides held in place.
 */
using System.Collections.Generic;
using ObdeVex.Modules.Kiosk.ViewModels;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class MoveSelectedSlideRules : IMoveSelectedSlideRules
    {
        public bool CanMoveLeft(IList<BindableBase> presentedViews, BindableBase selectedView)
        {
            var selectedViewIndex = presentedViews.IndexOf(selectedView);

            // Index 1 is refused because moving left would swap it with the first slide, and the
            // last slide never moves.
            if (selectedViewIndex == -1
                || selectedViewIndex == 0
                || selectedViewIndex == 1
                || selectedViewIndex == presentedViews.Count - 1)
            {
                return false;
            }

            if (selectedView is AudiogramViewModel)
            {
                return !(presentedViews[selectedViewIndex - 1] is TestViewModel);
            }

            if (selectedView is PassViewModel)
            {
                return !(presentedViews[selectedViewIndex - 1] is TestViewModel);
            }

            // A refer slide sitting two places after a test slide cannot move left;
            // selectedViewIndex - 2 is never negative because indexes 0 and 1 returned above.
            return !(selectedView is ReferViewModel)
                   || !(presentedViews[selectedViewIndex - 2] is TestViewModel);
        }

        public bool CanMoveRight(IList<BindableBase> presentedViews, BindableBase selectedView)
        {
            var selectedViewIndex = presentedViews.IndexOf(selectedView);

            if (selectedViewIndex == -1
                || selectedViewIndex == 0
                || selectedViewIndex == presentedViews.Count - 2
                || selectedViewIndex == presentedViews.Count - 1)
            {
                return false;
            }

            if (selectedView is PassViewModel)
            {
                // Keeps a pass slide out of the second-to-last place: with six slides, a pass at
                // index 2 may move right but one at index 3 may not.
                return selectedViewIndex < presentedViews.Count - 3;
            }

            // && binds tighter than ||, so a test slide may move right unless the next slide is an
            // audiogram or pass slide, and every other slide that reaches this line may move.
            return !(selectedView is TestViewModel)
                   || !(presentedViews[selectedViewIndex + 1] is AudiogramViewModel)
                   && !(presentedViews[selectedViewIndex + 1] is PassViewModel);
        }
    }
}
