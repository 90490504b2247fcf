/*
 * Allows adding a slide only when some test slide sits at or before the selected slide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Modules.Kiosk.ViewModels;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class SlideAfterTestRule : IAddNewSlideRule
    {
        public bool CanAddSlide(IList<BindableBase> presentedViews, BindableBase selectedView)
        {
            if (presentedViews == null)
            {
                throw new ArgumentNullException(nameof(presentedViews));
            }

            if (selectedView == null)
            {
                throw new ArgumentNullException(nameof(selectedView));
            }

            // A selection missing from the list gives -1, so nothing matches and the result is
            // false; with start, test, pass, end and pass selected, the test at index 1 is not
            // after index 2, so adding is allowed.
            var selectedViewIndex = presentedViews.IndexOf(selectedView);

            return presentedViews
                .Where(v => selectedViewIndex >= presentedViews.IndexOf(v))
                .Any(v => v is TestViewModel);
        }
    }
}
