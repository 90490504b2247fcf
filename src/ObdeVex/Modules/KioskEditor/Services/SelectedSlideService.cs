/*
 * Tracks the slide currently selected in the editor. SelectedChanged fires only when the assigned
 * value differs by `!=`, so assigning the same slide again is silent. Null is accepted as "no
 * selection".
 */
using ObdeVex.Kiosk.Model;
using System;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class SelectedSlideService
    {
        private SlideElement selectedSlide;

        public SlideElement SelectedSlide
        {
            get => selectedSlide;

            set
            {
                if (selectedSlide != value)
                {
                    selectedSlide = value;
                    SelectedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler SelectedChanged;
    }
}
