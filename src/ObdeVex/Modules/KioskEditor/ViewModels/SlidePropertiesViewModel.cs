/*
 * Swaps the property-grid content to match the slide that the shared selection service reports. On
 * each SelectedChanged event it asks the factory for a properties view model of the selected
 * slide, or sets null when nothing is selected.
 */
using ObdeVex.Modules.KioskEditor.Services;
using Prism.Mvvm;
using System;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    // Single slide properties ViewModel
    public class SlidePropertiesViewModel : BindableBase
    {
        private readonly SelectedSlideService selectedSlideService;

        private readonly SlidePropertiesViewModelFactory slidePropertiesViewModelFactory;
        //changed the type to BindableBase so in no properties are available, we can also display Nothing Selected view
        private BindableBase propertiesVM;

        /// <summary>
        /// Nothing is read from the service here, so PropertiesVM stays null until the first
        /// selection change arrives.
        /// </summary>
        public SlidePropertiesViewModel(
            SelectedSlideService selectedSlideService,
            SlidePropertiesViewModelFactory slidePropertiesViewModelFactory)
        {
            selectedSlideService.SelectedChanged += SelectedSlideChanged;
            this.selectedSlideService = selectedSlideService;
            this.slidePropertiesViewModelFactory = slidePropertiesViewModelFactory;
        }

        public BindableBase PropertiesVM
        {
            get { return propertiesVM; }
            set
            {
                SetProperty(ref propertiesVM, value);
            }
        }

        protected SlidePropertiesViewModel()
        {
        }

        private void SelectedSlideChanged(object sender, EventArgs e)
        {
            if (selectedSlideService.SelectedSlide != null)
            {
                // The factory decides which properties view model fits the slide, and whatever it
                // returns is bound as is.
                PropertiesVM = slidePropertiesViewModelFactory.GetProperties(selectedSlideService.SelectedSlide);
            }
            else
            {
                PropertiesVM = null;
            }
        }
    }
}
